using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Timers;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

using autogen_dotnet_wrapper.Proxies;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;
  using Autodesk.Revit.UI.Selection;

  public partial class GuiManager : IDisposable
  {
    #region Member variables
    /// <summary>
    /// Backing field for IsLocked; nothing in this class reads it, so its meaning rests with the
    /// callers.
    /// </summary>
    bool m_lock;

    private static GuiManager instance;

    private UIControlledApplication app;

    private Guid paneGuid;
    private string paneTitle;

    private IDictionary<String, RibbonPanel> panels;
    private IDictionary<String, PushButton> buttons;

    private IList<GuiDelayedTask> delayedTasks;

    private GuiBrowserPane browserPane;

    // AdapterPointer
    private unsafe GuiAdapter* adapter;
    #endregion

    /// <summary>
    /// Creates the singleton on the first call only; later calls return the existing instance and
    /// ignore both arguments.
    /// </summary>
    public static GuiManager InitInstance(UIControlledApplication app, Guid _paneGuid)
    {
      if (instance == null)
      {
        instance = new GuiManager(app, _paneGuid);
      }

      return instance;
    }

    public static GuiManager Instance()
    {
      return instance;
    }

    /// <summary>
    /// Disposes the singleton and clears it, so Instance() returns null from here on.
    /// </summary>
    public static void Teardown()
    {
      if (instance != null)
      {
        instance.Dispose();
      }

      instance = null;
    }

    /// <summary>
    /// Stops the browser program before releasing the native adapter.
    /// </summary>
    private void Cleanup()
    {
      if (browserPane != null)
      {
        browserPane.Deinitialize();
      }

      ReleaseAdapter();
    }

    public bool IsLocked
    {
      get { return m_lock; }
      set { m_lock = value; }
    }

    #region Tasks
    /// <summary>
    /// The finally clears the queue even if a task throws, so a failing task is not retried on the
    /// next command; tasks after the failing one are dropped.
    /// </summary>
    public void ExecuteDelayedTasks()
    {
      try
      {
        // A task must not post new tasks while this loop runs, because adding to the list during
        // foreach throws.
        foreach (GuiDelayedTask task in delayedTasks)
        {
          task.Execute();
        }
      }
      finally
      {
        delayedTasks.Clear();
      }
    }
    #endregion

    #region Browser Pane
    public Boolean IsBrowserPaneOpen()
    {
      if (browserPane == null)
      {
        return false;
      }

      return browserPane.IsOpen();
    }

    public void BrowserPaneOpen()
    {
      browserPane.Open();
    }

    /// <summary>
    /// Setting browserPane to null means IsBrowserPaneOpen returns false from then on, and
    /// BrowserPaneOpen throws until the pane is created again.
    /// </summary>
    public void BrowserPaneClose()
    {
      if (browserPane != null)
      {
        browserPane.Close();
      }

      browserPane = null;
    }

    public void BrowserPaneNavigate(string url)
    {
      if (browserPane != null)
      {
        browserPane.Navigate(url);
      }
    }

    /// <summary>
    /// Queued instead of run at once, so the pane is shown only when ExecuteDelayedTasks runs.
    /// </summary>
    public void PostOpenBrowserPane()
    {
      delayedTasks.Add(new GuiOpenBrowserPaneTask());
    }

    public void PostCloseBrowserPane()
    {
      delayedTasks.Add(new GuiCloseBrowserPaneTask());
    }

    private void CreateBrowserPane()
    {
      browserPane = new GuiBrowserPane(app, paneGuid, paneTitle);
    }
    #endregion

    #region IDisposable
    /// <summary>
    /// Without disposing, only the native adapter is released; managed objects such as the browser
    /// pane are not touched.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        Cleanup();
      }
      else
      {
        ReleaseAdapter();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
  }
}

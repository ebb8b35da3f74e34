/*
 * Singleton that connects Revit's UI to a native GUI adapter. InitInstance creates it once, and
 * its constructor creates the adapter and then the browser pane. Button commands call back through
 * Instance to CanExecuteCommand and ExecuteCommand. They may also post pane tasks, which
 * ExecuteDelayedTasks runs afterwards. Teardown stops the pane program, releases the adapter and
 * clears the singleton.
 */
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
    /// Only the first call creates the manager; later calls return it and ignore their arguments.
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
    /// After Teardown, Instance returns null until InitInstance runs again.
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
    /// Touches managed objects, so only the disposing path calls it: the pane first, then the
    /// adapter.
    /// </summary>
    private void Cleanup()
    {
      if (browserPane != null)
      {
        browserPane.Deinitialize();
      }

      ReleaseAdapter();
    }

    /// <summary>
    /// The adapter calls CreateRibbonPanel and CreateRibbonButton while it is created, so the
    /// dictionaries exist before it. A browser pane that cannot start is reported and start-up goes on.
    /// </summary>
    private unsafe GuiManager(UIControlledApplication _app, Guid _paneGuid)
    {
      app = _app;
      paneGuid = _paneGuid;
      paneTitle = ApplicationContext.PluginName;

      panels = new Dictionary<String, RibbonPanel>();
      buttons = new Dictionary<String, PushButton>();
      delayedTasks = new List<GuiDelayedTask>();

      adapter = Module1.CreateGuiAdapter(this);

      CreateBrowserPane();

      try
      {
        browserPane.Initialize();
      }
      catch (Exception exception)
      {
        ShowAbortMessageBox("Der eingebettete Browser ist im Moment nicht verfügbar\n" + exception.Message);
      }
    }

    private unsafe void ReleaseAdapter()
    {
      if (adapter != null)
      {
        Module1.ReleaseGuiAdapter(adapter);
        // Clearing the pointer makes a second release do nothing, and CanExecuteCommand then
        // answers false.
        adapter = null;
      }
    }

    public void ShowAbortMessageBox(string message)
    {
      TaskDialog.Show(paneTitle, message);
    }

    #region Ribbon
    public RibbonPanel CreateRibbonPanel(string panelName)
    {
      RibbonPanel panel = app.CreateRibbonPanel(panelName);
      // A second panel with the same name replaces the earlier dictionary entry.
      panels[panelName] = panel;
      return panel;
    }

    /// <summary>
    /// Revit binds a button to a class, so slot N gets GuiCommandExecuteN and GuiCommandCanExecuteN.
    /// </summary>
    public PushButton CreateRibbonButton(string panelName, string buttonName, string text, int slot)
    {
      // The assembly path and class name tell Revit where to find the command. For slot 36 the
      // class is Rentadex.BelriTia.Revit.GuiCommandExecute36.
      PushButtonData data = new PushButtonData(buttonName, text, typeof(GuiManager).Assembly.Location,
        "Rentadex.BelriTia.Revit.GuiCommandExecute" + slot);
      data.AvailabilityClassName = "Rentadex.BelriTia.Revit.GuiCommandCanExecute" + slot;

      // The panel must already have been created through CreateRibbonPanel, or the dictionary
      // lookup throws KeyNotFoundException.
      PushButton button = (PushButton)panels[panelName].AddItem(data);
      buttons[buttonName] = button;
      return button;
    }
    #endregion

    #region Commands
    public unsafe bool CanExecuteCommand(int slot)
    {
      // With no adapter the answer is false and the native call is skipped.
      return adapter != null && Module1.GuiAdapterCanExecute(adapter, slot);
    }

    public unsafe void ExecuteCommand(int slot)
    {
      Module1.GuiAdapterExecute(adapter, slot);
    }
    #endregion

    public bool IsLocked
    {
      get { return m_lock; }
      set { m_lock = value; }
    }

    #region Tasks
    public void ExecuteDelayedTasks()
    {
      try
      {
        // Tasks run in posting order. A task must not post another while the loop runs, because
        // changing a List during foreach throws InvalidOperationException.
        foreach (GuiDelayedTask task in delayedTasks)
        {
          task.Execute();
        }
      }
      finally
      {
        // The list is emptied even when a task throws, so the tasks after it are dropped and no
        // later command runs them.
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

    public void BrowserPaneClose()
    {
      if (browserPane != null)
      {
        browserPane.Close();
      }

      // Once the pane is dropped, IsBrowserPaneOpen returns false and BrowserPaneNavigate does
      // nothing.
      browserPane = null;
    }

    public void BrowserPaneNavigate(string url)
    {
      if (browserPane != null)
      {
        browserPane.Navigate(url);
      }
    }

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
    protected virtual void Dispose(bool disposing)
    {
      // From Dispose(true) both the pane and the adapter are released; otherwise only the native
      // adapter is, and managed objects are left alone.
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

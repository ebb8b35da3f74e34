/*
 * Embeds a Windows Forms browser control in a dockable Revit pane and drives it. GuiBrowserPane
 * starts a GuiBrowserPaneApplication and registers the pane id with a GuiBrowserPaneProvider.
 * After that it shows, hides or navigates the pane by that id. Revit calls SetupDockablePane to
 * get a GuiBrowserPanePage, whose WindowsFormsHost holds a GuiBrowserPaneControl. Navigate records
 * the address in the GuiBrowserPaneState shared with the provider and forwards it to the
 * application.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Controls;

using System.Runtime.Remoting.Lifetime;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using autogen_dotnet_wrapper.Routines;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;

  /// <summary>
  /// WPF page whose whole content is a WindowsFormsHost, which lets a Windows Forms control sit
  /// inside the WPF element Revit docks.
  /// </summary>
  public class GuiBrowserPanePage : Page
  {
    private WindowsFormsHost host;
    private GuiBrowserPaneControl control;

    public GuiBrowserPanePage()
    {
      control = new GuiBrowserPaneControl();

      host = new WindowsFormsHost();
      host.Child = control;

      Content = host;
    }
  }

  public class GuiBrowserPaneState
  {
    private GuiBrowserPaneControl control;
    private string url;

    public GuiBrowserPaneState()
    {
      control = null;
      url = string.Empty;
    }

    public GuiBrowserPaneControl Control
    {
      get { return control; }
      set { control = value; }
    }

    public string Url
    {
      get { return url; }
      // Stored lower-cased by the invariant culture; a null value throws NullReferenceException.
      set { url = value.ToLowerInvariant(); }
    }
  }

  public class GuiBrowserPaneProvider : IDockablePaneProvider
  {
    private GuiBrowserPaneState state;

    public GuiBrowserPaneProvider(GuiBrowserPaneState _state)
    {
      state = _state;
    }

    virtual public void SetupDockablePane(DockablePaneProviderData data)
    {
      DockablePaneState dockablePaneState = new DockablePaneState();
      dockablePaneState.DockPosition = DockPosition.Right;

      // Each call builds a fresh page and a fresh control.
      data.FrameworkElement = new GuiBrowserPanePage();

      // With KeepAlive, activating the pane leaves a running Revit editing operation active.
      data.EditorInteraction = new EditorInteraction(EditorInteractionType.KeepAlive);
      // The pane stays hidden until Open shows it.
      data.VisibleByDefault = false;

      data.InitialState = dockablePaneState;
    }
  }

  public class GuiBrowserPane : ContextObject
  {
    #region Member variables
    private GuiBrowserPaneApplication paneProgram;

    private GuiBrowserPaneState paneState;

    private Guid paneGuid;
    private string paneTitle;
    #endregion

    public GuiBrowserPane(UIControlledApplication _app, Guid _paneGuid, string _title)
      : base(_app)
    {
      paneGuid = _paneGuid;
      paneTitle = _title;

      paneProgram = new GuiBrowserPaneApplication();
      paneProgram.DownloadReady += OnDownloadReady;

      paneState = new GuiBrowserPaneState();
    }

    #region Browser
    public Boolean Initialize()
    {
      paneProgram.Start();

      // A pane id can be registered only once, so an id Revit already knows, for example from an
      // earlier Initialize, is left as it is.
      if (DockablePane.PaneIsRegistered(new DockablePaneId(paneGuid)) == false)
      {
        RevitUIControlledApplication.RegisterDockablePane(
          new DockablePaneId(paneGuid), paneTitle,
          new GuiBrowserPaneProvider(paneState));
      }

      return true;
    }

    public Boolean Deinitialize()
    {
      paneProgram.Terminate();

      return true;
    }

    public Boolean IsOpen()
    {
      // GetDockablePane would throw for a pane Revit has not created yet, so that case answers
      // false first.
      if (DockablePane.PaneExists(new DockablePaneId(paneGuid)) == false)
      {
        return false;
      }

      return RevitUIControlledApplication.GetDockablePane(new DockablePaneId(paneGuid)).IsShown();
    }

    public void Open()
    {
      // Any failure, such as the pane not existing yet, ends in a message box instead of reaching
      // Revit.
      try
      {
        DockablePane dockablePane = RevitUIControlledApplication.GetDockablePane(new DockablePaneId(paneGuid));

        dockablePane.Hide();
        dockablePane.Show();
      }
      catch (Exception)
      {
        GuiManager.Instance().ShowAbortMessageBox("Der eingebettete Browser ist im Moment nicht verfügbar");
      }
    }

    public void Close()
    {
      // Close does nothing for a pane that is unregistered or not yet created.
      if (DockablePane.PaneIsRegistered(new DockablePaneId(paneGuid)) == true)
      {
        if (DockablePane.PaneExists(new DockablePaneId(paneGuid)) == true)
        {
          RevitUIControlledApplication.GetDockablePane(new DockablePaneId(paneGuid)).Hide();
        }
      }
    }

    public void Navigate(string url)
    {
      // The state keeps the lower-cased address, while the application receives it exactly as
      // given.
      paneState.Url = url;

      paneProgram.Navigate(url);
    }

    public void OnDownloadReady(Object sender, GuiBrowserPaneDownloadReadyEventArgs e)
    {
      Path.GetDirectoryName(e.Url);
    }

    private int ProcessDownload(string downloadPath)
    {
      Path.GetDirectoryName(downloadPath);

      return 1;
    }
    #endregion
  }
}

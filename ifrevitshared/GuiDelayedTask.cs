/*
 * Deferred browser-pane actions that a command posts to GuiManager; ExecuteDelayedTasks runs them
 * in posting order once the command has finished.
 */
namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;

  public abstract class GuiDelayedTask
  {
    public abstract void Execute();
  }

  public class GuiOpenBrowserPaneTask : GuiDelayedTask
  {
    public override void Execute()
    {
      GuiManager.Instance().BrowserPaneOpen();
    }
  }

  public class GuiCloseBrowserPaneTask : GuiDelayedTask
  {
    public override void Execute()
    {
      GuiManager.Instance().BrowserPaneClose();
    }
  }
}

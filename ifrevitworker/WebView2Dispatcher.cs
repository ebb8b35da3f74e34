namespace Rentadex.BelriTia.Revit;

using System.Windows.Forms;

/// <summary>
/// Hidden window whose handle is made on the UI thread, so other threads can Invoke onto that
/// thread through it; in passive mode its message loop keeps the worker running until it closes.
/// </summary>
public class WebView2Dispatcher : Form
{
	public WebView2Dispatcher()
	{
		ShowInTaskbar = false;
		CreateHandle();
	}

	protected override void SetVisibleCore( bool value )
	{
		base.SetVisibleCore( false );
	}
}

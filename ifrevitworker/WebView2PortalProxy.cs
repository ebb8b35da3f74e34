namespace Rentadex.BelriTia.Revit;

using System.Runtime.InteropServices;

/// <summary>
/// The object the portal page's script reaches under the configured WebProxy name: it fills a
/// DownloadReady and hands it back; external addresses go to the shell, the others are navigated
/// so the browser downloads them.
/// </summary>
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
public class WebView2PortalProxy
{
	WebView2Application _application;

	public WebView2PortalProxy( WebView2Application application )
	{
		_application = application;
	}

	public DownloadReady CreateDownloadReady()
	{
		return new DownloadReady();
	}

	public bool DownloadReady( DownloadReady download )
	{
		if ( download.isExternal )
			return _application.NavigateExternal( download.url );
		return _application.Navigate( download.url );
	}
}

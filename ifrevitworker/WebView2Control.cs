namespace Rentadex.BelriTia.Revit;

using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

/// <summary>
/// A browser window: follows the application's navigation and script requests, sends intercepted
/// addresses to NavigateExternal, reports download progress, hands finished downloads to
/// ProcessDownload and keeps the page's cookies in the application.
/// </summary>
public class WebView2Control : Form
{
	WebView2Application _application;
	WebView2 _browser;

	public WebView2Control( WebView2Application application )
	{
		_application = application;
		_browser = new WebView2();
		_browser.Dock = DockStyle.Fill;
		Controls.Add( _browser );
		Text = "BelriTia";
		ClientSize = new System.Drawing.Size( 1024, 768 );
		// In passive mode the window is parented into the add-in's pane.
		if ( !_application.Standalone )
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
		}
		_application.NavigationRequested += OnNavigationRequested;
		_application.ScriptExecutionRequested += OnScriptExecutionRequested;
		Load += OnLoad;
		FormClosed += OnFormClosed;
	}

	/// <summary>
	/// Without the WebView2 runtime the failure is reported and the window stays, its requests still
	/// handled (intercepted addresses, progress, downloads); only no page is shown.
	/// </summary>
	async void OnLoad( object sender, EventArgs e )
	{
		try
		{
			string cachePath = _application.Configuration.CachePath;
			CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync( null, cachePath.Length > 0 ? cachePath : null );
			await _browser.EnsureCoreWebView2Async( environment );
		}
		catch ( Exception ex )
		{
			// The browser control is taken out, as it cannot even paint without its runtime.
			Console.Error.WriteLine( "WebView2 could not start: " + ex.Message );
			Controls.Remove( _browser );
			Controls.Add( new Label { Dock = DockStyle.Fill, Text = "WebView2 could not start: " + ex.Message } );
			return;
		}
		CoreWebView2 core = _browser.CoreWebView2;
		if ( _application.Configuration.WebProxy.Length > 0 )
			core.AddHostObjectToScript( _application.Configuration.WebProxy, _application.WebProxy );
		core.NavigationStarting += ( s, a ) => a.Cancel = Intercept( a.Uri );
		core.NavigationCompleted += OnNavigationCompleted;
		core.DownloadStarting += OnDownloadStarting;
		NavigateTo( _application.Url );
	}

	void OnFormClosed( object sender, FormClosedEventArgs e )
	{
		_application.NavigationRequested -= OnNavigationRequested;
		_application.ScriptExecutionRequested -= OnScriptExecutionRequested;
	}

	void OnNavigationRequested( object sender, WebView2NavigationRequestEventArgs e )
	{
		if ( InvokeRequired )
			BeginInvoke( new Action<string>( NavigateTo ), e.Url );
		else
			NavigateTo( e.Url );
	}

	/// <summary>
	/// Script requests come from other threads; a synchronous one waits until the UI thread has
	/// passed the script to the page.
	/// </summary>
	void OnScriptExecutionRequested( object sender, WebView2ScriptExecutionRequestEventArgs e )
	{
		Action<string> execute = ExecuteScript;
		if ( !InvokeRequired )
			execute( e.Script );
		else if ( e.Async )
			BeginInvoke( execute, e.Script );
		else
			Invoke( execute, e.Script );
	}

	public void NavigateTo( string url )
	{
		if ( string.IsNullOrEmpty( url ) || Intercept( url ) )
			return;
		if ( _browser.CoreWebView2 != null )
			_browser.CoreWebView2.Navigate( url );
	}

	public void ExecuteScript( string script )
	{
		if ( _browser.CoreWebView2 != null )
			_ = _browser.ExecuteScriptAsync( script );
	}

	/// <summary>
	/// True when the address is intercepted; it is then opened externally instead of in this window.
	/// </summary>
	public bool Intercept( string url )
	{
		if ( !_application.IsInterceptedUrl( url ) )
			return false;
		_application.NavigateExternal( url );
		return true;
	}

	public bool ReportProgress( long received, long total )
	{
		return _application.ProcessProgress( total > 0 ? (int)( received * 100 / total ) : 0 );
	}

	public bool CompleteDownload( string filePath )
	{
		return _application.ProcessDownload( filePath );
	}

	async void OnNavigationCompleted( object sender, CoreWebView2NavigationCompletedEventArgs e )
	{
		string url = _browser.Source.ToString();
		_application.Url = url;
		_application.Cookies = await _browser.CoreWebView2.CookieManager.GetCookiesAsync( url );
	}

	void OnDownloadStarting( object sender, CoreWebView2DownloadStartingEventArgs e )
	{
		string downloadPath = _application.Configuration.DownloadPath;
		if ( downloadPath.Length > 0 )
			e.ResultFilePath = Path.Combine( downloadPath, Path.GetFileName( e.ResultFilePath ) );
		e.Handled = true;
		CoreWebView2DownloadOperation operation = e.DownloadOperation;
		operation.BytesReceivedChanged += ( s, a ) => ReportProgress( operation.BytesReceived, (long)( operation.TotalBytesToReceive ?? 0 ) );
		operation.StateChanged += ( s, a ) =>
		{
			if ( operation.State == CoreWebView2DownloadState.Completed )
				CompleteDownload( operation.ResultFilePath );
		};
	}
}

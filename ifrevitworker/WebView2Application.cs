/*
 * Hosts a browser session on a Windows Forms message loop and hands its work on to other code.
 * Start runs the loop on the calling thread, and other threads reach that thread through the
 * dispatcher form. Navigation and script execution are not done here: they are raised as events
 * for the hosting control to act on. In standalone mode, progress and download calls succeed
 * without doing anything; otherwise they are forwarded to Services.CadApplication.
 */
namespace Rentadex.BelriTia.Revit;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Microsoft.Web.WebView2.Core;

public class WebView2Application : IWebApplication
{
	WebView2Configuration _configuration;
	WebView2PortalProxy _proxy;

	Form _dispatcher;
	Thread _guiThread;

	bool _standalone;

	string _url;

	IList<string> _interceptedUrls;

	IList<CoreWebView2Cookie> _cookies;

	public WebView2Application( WebView2Configuration configuration )
	{
		_configuration = configuration;
		_proxy = new WebView2PortalProxy( this );
		_standalone = true;
		_interceptedUrls = new List<string>();
		// Stored lowercased, but Navigate compares without regard to case, so a later call with
		// the startup URL in other casing still counts as no change.
		_url = _configuration.StartupUrl.ToLowerInvariant();
		_cookies = new List<CoreWebView2Cookie>();
	}

	public WebView2Configuration Configuration
	{
		get { return _configuration; }
	}

	public WebView2PortalProxy WebProxy
	{
		get { return _proxy; }
	}

	public bool Standalone
	{
		get { return _standalone; }
		set { _standalone = value; }
	}

	public string Url
	{
		get { return _url; }
		set { _url = value; }
	}

	public IList<CoreWebView2Cookie> Cookies
	{
		get { return _cookies; }
		set { _cookies = value; }
	}

	public virtual bool Start()
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault( false );

		// Start blocks until the message loop ends, so it returns true only after shutdown;
		// _dispatcher is created here, so CreateWebView and Terminate must not run before Start.
		_dispatcher = new WebView2Dispatcher();
		_guiThread = Thread.CurrentThread;

		// Standalone shows the browser form at once; otherwise the dispatcher form runs the loop
		// and browser forms appear only through CreateWebView.
		if ( _standalone )
			Application.Run( new WebView2Control( this ) );
		else
			Application.Run( _dispatcher );
		return true;
	}

	/// <summary>
	/// Standalone, the dispatcher was never run, so the UI thread's own message loop is ended
	/// through it; passive, closing the dispatcher ends its loop.
	/// </summary>
	public virtual bool Terminate()
	{
		if ( _standalone )
			_dispatcher.BeginInvoke( new MethodInvoker( Application.ExitThread ) );
		else
			_dispatcher.Close();
		return true;
	}

	private delegate IntPtr CreateWebViewDelegate();

	public virtual IntPtr CreateWebView()
	{
		// Invoke is synchronous, so a caller on another thread waits until the control is created
		// on the GUI thread and then gets its handle.
		if ( _dispatcher.InvokeRequired )
		{
			CreateWebViewDelegate d = new CreateWebViewDelegate( CreateWebView );
			return (IntPtr)_dispatcher.Invoke( d );
		}

		WebView2Control control = new WebView2Control( this );

		control.Show();

		return control.Handle;
	}

	public virtual bool Navigate( string url )        
	{
		if ( !_url.Equals( url, StringComparison.InvariantCultureIgnoreCase ) )
		{
			_url = url;
			WebView2NavigationRequestEventArgs e = new WebView2NavigationRequestEventArgs( url );
			if ( NavigationRequested != null )
				NavigationRequested( this, e );
			return true;
		}
		return false;
	}

	public virtual bool NavigateExternal( string url )
	{
		try
		{
			System.Diagnostics.Process.Start( url );
			return true;
		}
		catch ( Exception )
		{
			// Any failure to launch is reported as false rather than thrown.
			return false;
		}
	}

	public virtual bool ExecuteJavaScript( string script, bool async )
	{
		WebView2ScriptExecutionRequestEventArgs e = new WebView2ScriptExecutionRequestEventArgs( script, async );
		// Returns true even when no handler is attached, so the result does not show that the
		// script ran.
		if ( ScriptExecutionRequested != null )
			ScriptExecutionRequested( this, e );
		return true;
	}

	public virtual bool AddInterceptedUrl( string url )
	{
		// Duplicates are kept and RemoveInterceptedUrl drops one occurrence per call; matching is
		// exact and case-sensitive.
		_interceptedUrls.Add( url );
		return true;
	}

	public virtual bool RemoveInterceptedUrl( string url )
	{
		if ( !_interceptedUrls.Contains( url ) )
			return false;
		_interceptedUrls.Remove( url );
		return true;
	}

	public virtual bool IsInterceptedUrl( string url )
	{
		return _interceptedUrls.Contains( url );
	}

	public virtual bool ProcessProgress( int percent )
	{
		if ( _standalone )
			return true;

		return Services.CadApplication.ProcessProgress( percent );
	}

	public virtual bool ProcessDownload( string filePath )
	{
		if ( _standalone )
			return true;

		bool result = Services.CadApplication.ProcessDownload( filePath );
		// Deleted whatever the result; if ProcessDownload throws, the file stays.
		File.Delete( filePath );
		return result;
	}

	public event EventHandler<WebView2NavigationRequestEventArgs> NavigationRequested;
	public event EventHandler<WebView2ScriptExecutionRequestEventArgs> ScriptExecutionRequested;
}

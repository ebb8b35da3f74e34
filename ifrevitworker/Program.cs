namespace Rentadex.BelriTia.Revit;

using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;

/// <summary>
/// Worker entry point. Arguments are "--name value" pairs: passive, revitservice, revitproxy,
/// webview2service, webview2proxy, webproxy, startupurl, portalurl, cachepath, downloadpath.
/// Without "--passive true" the worker runs standalone in its own window. WebProxy is the name
/// under which the portal page's script reaches the WebView2PortalProxy.
/// </summary>
public static class Program
{
	[STAThread]
	public static int Main( string[] args )
	{
		WebView2Configuration configuration = ReadConfiguration( args );
		WebView2Application application = new WebView2Application( configuration );
		application.Standalone = !configuration.Passive;
		Services.WebApplication = application;

		if ( configuration.Passive )
		{
			// Serves this application to the add-in and reaches the add-in's application, each over
			// a secured channel as the add-in registers them.
			try
			{
				ChannelServices.RegisterChannel( new IpcServerChannel( configuration.WebView2Service ), true );
				RemotingConfiguration.RegisterWellKnownServiceType( typeof( WebAppProxy ), configuration.WebView2Proxy, WellKnownObjectMode.Singleton );
				ChannelServices.RegisterChannel( new IpcClientChannel(), true );
				RemotingConfiguration.RegisterWellKnownClientType( typeof( CadAppProxy ), string.Format( "ipc://{0}/{1}", configuration.RevitService, configuration.RevitProxy ) );
				Services.CadApplication = new CadAppProxy();
			}
			catch ( Exception e )
			{
				Console.Error.WriteLine( "ifrevitworker: IPC failed: " + e.Message );
				return 1;
			}

			// Connects once the UI thread runs, so the add-in's calls find the dispatcher in place.
			EventHandler connect = null;
			connect = delegate
			{
				Application.Idle -= connect;
				try
				{
					Services.CadApplication.Connect( configuration.WebView2Service, configuration.WebView2Proxy );
				}
				catch ( Exception e )
				{
					Console.Error.WriteLine( "ifrevitworker: connect failed: " + e.Message );
					application.Terminate();
				}
			};
			Application.Idle += connect;
		}

		application.Start();

		if ( configuration.Passive )
		{
			try
			{
				Services.CadApplication.Disconnect( configuration.WebView2Service, configuration.WebView2Proxy );
			}
			catch ( Exception )
			{
			}
		}
		return 0;
	}

	public static WebView2Configuration ReadConfiguration( string[] args )
	{
		WebView2Configuration configuration = new WebView2Configuration();
		int id = Process.GetCurrentProcess().Id;
		configuration.WebView2Service = string.Format( "RentadexWebView2_{0}", id );
		configuration.WebView2Proxy = string.Format( "WebView2_{0}", id );
		configuration.WebProxy = "belritia";
		for ( int i = 0; i + 1 < args.Length; i += 2 )
		{
			string value = args[i + 1];
			switch ( args[i].ToLowerInvariant() )
			{
				case "--passive": configuration.Passive = value.Equals( "true", StringComparison.OrdinalIgnoreCase ); break;
				case "--revitservice": configuration.RevitService = value; break;
				case "--revitproxy": configuration.RevitProxy = value; break;
				case "--webview2service": configuration.WebView2Service = value; break;
				case "--webview2proxy": configuration.WebView2Proxy = value; break;
				case "--webproxy": configuration.WebProxy = value; break;
				case "--startupurl": configuration.StartupUrl = value; break;
				case "--portalurl": configuration.PortalUrl = value; break;
				case "--cachepath": configuration.CachePath = value; break;
				case "--downloadpath": configuration.DownloadPath = value; break;
			}
		}
		return configuration;
	}
}

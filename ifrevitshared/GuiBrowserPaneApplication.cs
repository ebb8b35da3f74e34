using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Defines the event data for download ready event.
    /// </summary>
    public class GuiBrowserPaneDownloadReadyEventArgs
    {
        /// <summary>
        /// The url of the resource that is ready to be downloaded.
        /// </summary>
        private string url;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneDownloadReadyEventArgs</c> class.
        /// </summary>
        /// <param name="url">The url of the resource that is ready to be downloaded.</param>
        public GuiBrowserPaneDownloadReadyEventArgs(string url)
        {
            // A null url is stored as is; handlers must allow for it.
            this.url = url;
        }

        /// <summary>
        /// The url of the resource that is ready to be downloaded.
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }
    }

    /// <summary>
    /// The browser application as seen from the Revit thread.
    /// </summary>
    public class GuiBrowserPaneApplication : ICadApplication
    {
        /// <summary>
        /// Registers the client side object for the download ready event.
        /// </summary>
        public event EventHandler<GuiBrowserPaneDownloadReadyEventArgs> DownloadReady;

        /// <summary>
        /// The application configuration object.
        /// </summary>
        private GuiBrowserPaneConfiguration _configuration;

        /// <summary>
        /// The client object.
        /// </summary>
        private GuiBrowserPaneCadClient _client;

        /// <summary>
        /// The server object.
        /// </summary>
        private GuiBrowserPaneCadServer _server;

        /// <summary>
        /// The currently running subprocess.
        /// </summary>
        private Process _subprocess;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneApplication</c> class.
        /// </summary>
        public GuiBrowserPaneApplication()
        {
            // The client and the server share one configuration object, so service names the
            // client sets in Connect are seen by both.
            _configuration = new GuiBrowserPaneConfiguration();
            _client = new GuiBrowserPaneCadClient(_configuration);
            _server = new GuiBrowserPaneCadServer(_configuration);
        }

        /// <summary>
        /// Registers the server and starts the browser subprocess.
        /// </summary>
        public void Start()
        {
            // The application must be published before the server channel opens, because the proxy
            // served over it reaches back through Services.
            Services.CadApplication = this;
            // The server must be registered before the worker starts, since the worker is handed
            // these service names and connects back to them.
            _server.RegisterServer();
            // Throws if the worker file is missing, after the server is already registered.
            StartSubprocess();
        }

        /// <summary>
        /// Registers the server only.
        /// </summary>
        private void StartServer()
        {
            // Same as Start but without launching the worker, for a worker that is already
            // running.
            Services.CadApplication = this;
            _server.RegisterServer();
        }

        /// <summary>
        /// Starts the worker process that hosts the browser.
        /// </summary>
        private void StartSubprocess()
        {
            var startInfo = new ProcessStartInfo();
            // The worker is found relative to this assembly's folder, so the two must keep that
            // layout when installed.
            string workerPath = "..\\Common\\x64\\ifrevitworker.exe";
            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            startInfo.FileName = Path.Combine(assemblyDirectory, workerPath);
            // Passes this process's service and proxy names so the worker can reach back to Revit;
            // both hold the Revit process id.
            startInfo.Arguments = string.Format("--passive true --revitservice {0} --revitproxy {1}",
                _configuration.RevitServiceName, _configuration.RevitProxyName);

            // Process.Start may return null when no new process is started, and the next line
            // would then throw.
            _subprocess = Process.Start(startInfo);
            // Exited is only raised when EnableRaisingEvents is set.
            _subprocess.EnableRaisingEvents = true;
            // The handler runs on a thread pool thread, not on the Revit thread.
            _subprocess.Exited += new EventHandler(OnSubprocessExited);
        }

        /// <summary>
        /// Releases the web application when the subprocess has exited.
        /// </summary>
        private void OnSubprocessExited(object sender, EventArgs e)
        {
            // Clearing the proxy makes later calls such as Navigate fail fast and the pane skip
            // creating a browser.
            Services.WebApplication = null;
        }

        /// <summary>
        /// Terminates the subprocess and unregisters the application.
        /// </summary>
        public void Terminate()
        {
            // The worker is asked to quit before the application is unpublished, so it cannot call
            // back into a cleared application.
            TerminateSubprocess();
            Services.CadApplication = null;
        }

        /// <summary>
        /// Unregisters the application.
        /// </summary>
        private void TerminateServer()
        {
            // Only unpublishes the application; the server channel stays registered.
            Services.CadApplication = null;
        }

        /// <summary>
        /// Asks the web application to terminate.
        /// </summary>
        private void TerminateSubprocess()
        {
            try
            {
                // Nothing is done when the worker never connected or has already exited.
                if (Services.WebApplication != null)
                {
                    // A remote call that fails, for example because the worker has gone, lands in
                    // the catch below.
                    Services.WebApplication.Terminate();
                    Services.WebApplication = null;
                }
            }
            catch (Exception)
            {
                // The proxy is cleared even when the call fails, so no dead proxy is kept.
                Services.WebApplication = null;
            }
        }

        /// <summary>
        /// Connects to the web application service.
        /// </summary>
        public virtual bool Connect(string webView2Service, string webView2Proxy)
        {
            // The names must be stored before connecting, because the client builds its url from
            // this shared configuration.
            _configuration.WebView2ServiceName = webView2Service;
            _configuration.WebView2ProxyName = webView2Proxy;
            // Connection errors are swallowed by the client, so true is returned even when no
            // proxy was made.
            _client.Connect();
            return true;
        }

        /// <summary>
        /// Disconnects from the web application service.
        /// </summary>
        public virtual bool Disconnect(string webView2Service, string webView2Proxy)
        {
            // Both names are ignored here; the client's current state is used.
            _client.Disconnect();
            return true;
        }

        /// <summary>
        /// Handles a progress notification.
        /// </summary>
        public virtual bool ProcessProgress(int percent)
        {
            // Progress values are accepted and ignored.
            return true;
        }

        /// <summary>
        /// Raises the download ready event for the given path.
        /// </summary>
        public virtual bool ProcessDownload(string downloadPath)
        {
            var args = new GuiBrowserPaneDownloadReadyEventArgs(downloadPath);
            // The handler is copied first so one removed by another thread between the check and
            // the call is not invoked as null.
            var handler = DownloadReady;
            if (handler != null)
            {
                // Handlers run on the calling thread, here the remoting thread that delivered the
                // download.
                handler(this, args);
            }
            return true;
        }

        /// <summary>
        /// Navigates the browser to the given url.
        /// </summary>
        public virtual bool Navigate(string url)
        {
            // Throws inside when no worker is connected; the worker's answer, or false on that
            // error, is returned.
            try
            {
                return Services.WebApplication.Navigate(url);
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

    /// <summary>
    /// The client that connects to the web application service.
    /// </summary>
    public sealed class GuiBrowserPaneCadClient
    {
        /// <summary>
        /// The configuration of the browser pane.
        /// </summary>
        private GuiBrowserPaneConfiguration _configuration;

        /// <summary>
        /// The registered client channel.
        /// </summary>
        private IChannel _channel;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneCadClient</c> class.
        /// </summary>
        public GuiBrowserPaneCadClient(GuiBrowserPaneConfiguration configuration)
        {
            _configuration = configuration;
            _channel = null;
        }

        /// <summary>
        /// The name of the web application service.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return _configuration.WebView2ServiceName;
            }
        }

        /// <summary>
        /// The name of the web application proxy.
        /// </summary>
        public string ProxyName
        {
            get
            {
                return _configuration.WebView2ProxyName;
            }
        }

        /// <summary>
        /// The connected web application.
        /// </summary>
        public IWebApplication Application
        {
            get
            {
                return Services.WebApplication;
            }
        }

        /// <summary>
        /// Registers the client channel and creates the web application proxy.
        /// </summary>
        public void Connect()
        {
            try
            {
                // Each call registers a new client channel; registering the same well-known type
                // twice may throw, and that is swallowed below.
                _channel = new IpcClientChannel();
                ChannelServices.RegisterChannel(_channel, true);

                string url = string.Format("ipc://{0}/{1}", _configuration.WebView2ServiceName, _configuration.WebView2ProxyName);
                RemotingConfiguration.RegisterWellKnownClientType(typeof(WebAppProxy), url);
                // The proxy is created here but no remote call is made yet, so a wrong url only
                // fails on first use.
                Services.WebApplication = new WebAppProxy();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disconnects from the web application service.
        /// </summary>
        public void Disconnect()
        {
        }
    }

    /// <summary>
    /// The server that publishes the Revit application service.
    /// </summary>
    public class GuiBrowserPaneCadServer
    {
        /// <summary>
        /// The configuration of the browser pane.
        /// </summary>
        private GuiBrowserPaneConfiguration _configuration;

        /// <summary>
        /// The registered server channel.
        /// </summary>
        private IChannel _channel;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneCadServer</c> class.
        /// </summary>
        public GuiBrowserPaneCadServer(GuiBrowserPaneConfiguration configuration)
        {
            _configuration = configuration;
            _channel = null;
        }

        /// <summary>
        /// The name of the Revit service.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return _configuration.RevitServiceName;
            }
        }

        /// <summary>
        /// The name of the Revit proxy.
        /// </summary>
        public string ProxyName
        {
            get
            {
                return _configuration.RevitProxyName;
            }
        }

        /// <summary>
        /// Registers the server channel and the application proxy.
        /// </summary>
        public bool RegisterServer()
        {
            // The port name holds the Revit process id, so two Revit instances do not collide.
            _channel = new IpcServerChannel(_configuration.RevitServiceName);
            // Passing true asks for a secured channel, so the worker's client must also register a
            // secured channel.
            ChannelServices.RegisterChannel(_channel, true);

            // Singleton mode means every call from the worker goes to one shared CadAppProxy
            // instance.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(CadAppProxy), _configuration.RevitProxyName, WellKnownObjectMode.Singleton);
            return true;
        }
    }
}

using System.Diagnostics;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The configuration for the Revit browser pane integration.
    /// </summary>
    public class GuiBrowserPaneConfiguration
    {
        /// <summary>
        /// The name of the Revit service.
        /// </summary>
        private string _revitServiceName;

        /// <summary>
        /// The name of the Revit proxy.
        /// </summary>
        private string _revitProxyName;

        /// <summary>
        /// The name of the web application service.
        /// </summary>
        private string _webView2ServiceName;

        /// <summary>
        /// The name of the web application proxy.
        /// </summary>
        private string _webView2ProxyName;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneConfiguration</c> class.
        /// </summary>
        public GuiBrowserPaneConfiguration()
        {
            // The process id keeps names unique per Revit instance; for id 4711 the service is
            // Rentadex_4711 and the proxy Revit_4711.
            _revitServiceName = string.Format("Rentadex_{0}", Process.GetCurrentProcess().Id);
            _revitProxyName = string.Format("Revit_{0}", Process.GetCurrentProcess().Id);
            // The web names start empty and only become usable once Connect sets them from the
            // worker.
            _webView2ServiceName = string.Empty;
            _webView2ProxyName = string.Empty;
        }

        /// <summary>
        /// The name of the Revit service.
        /// </summary>
        public string RevitServiceName
        {
            get
            {
                return _revitServiceName;
            }
            // Changing a Revit name after the server is registered does not move the open channel.
            set
            {
                _revitServiceName = value;
            }
        }

        /// <summary>
        /// The name of the Revit proxy.
        /// </summary>
        public string RevitProxyName
        {
            get
            {
                return _revitProxyName;
            }
            set
            {
                _revitProxyName = value;
            }
        }

        /// <summary>
        /// The name of the web application service.
        /// </summary>
        public string WebView2ServiceName
        {
            get
            {
                return _webView2ServiceName;
            }
            // Setting these alone does not reconnect; the client reads them only during Connect.
            set
            {
                _webView2ServiceName = value;
            }
        }

        /// <summary>
        /// The name of the web application proxy.
        /// </summary>
        public string WebView2ProxyName
        {
            get
            {
                return _webView2ProxyName;
            }
            set
            {
                _webView2ProxyName = value;
            }
        }
    }
}

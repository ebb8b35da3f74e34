using System;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Served by the add-in over IPC; forwards each call to the add-in's Services.CadApplication.
    /// </summary>
    public class CadAppProxy : MarshalByRefObject, ICadApplication
    {
        /// <summary>
        /// Never expires, so the served singleton lives as long as its channel.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public bool Connect(string webView2Service, string webView2Proxy)
        {
            return Services.CadApplication.Connect(webView2Service, webView2Proxy);
        }

        public bool Disconnect(string webView2Service, string webView2Proxy)
        {
            return Services.CadApplication.Disconnect(webView2Service, webView2Proxy);
        }

        public bool ProcessProgress(int percent)
        {
            return Services.CadApplication.ProcessProgress(percent);
        }

        public bool ProcessDownload(string downloadPath)
        {
            return Services.CadApplication.ProcessDownload(downloadPath);
        }

        public bool Navigate(string url)
        {
            return Services.CadApplication.Navigate(url);
        }
    }
}

/*
 * Forwards each call, unchanged, to whatever Services.WebApplication holds in the worker process.
 * Program registers this type as a well-known singleton on the IPC server channel under the
 * WebView2Proxy name, so the add-in reaches the WebView2Application through it. Program sets
 * Services.WebApplication before registering the channel, so a remote call never finds it null.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Served by the worker over IPC; forwards each call to the worker's Services.WebApplication.
    /// </summary>
    public class WebAppProxy : MarshalByRefObject, IWebApplication
    {
        /// <summary>
        /// Never expires, so the served singleton lives as long as its channel.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public bool Start()
        {
            return Services.WebApplication.Start();
        }

        public bool Terminate()
        {
            return Services.WebApplication.Terminate();
        }

        public IntPtr CreateWebView()
        {
            return Services.WebApplication.CreateWebView();
        }

        public bool Navigate(string url)
        {
            return Services.WebApplication.Navigate(url);
        }

        public bool NavigateExternal(string url)
        {
            return Services.WebApplication.NavigateExternal(url);
        }

        /// <summary>
        /// The async flag passes through unchanged: WebView2Control runs a synchronous request by
        /// Invoke, so the remote caller waits until the UI thread has passed the script on.
        /// </summary>
        public bool ExecuteJavaScript(string script, bool async)
        {
            return Services.WebApplication.ExecuteJavaScript(script, async);
        }

        public bool AddInterceptedUrl(string url)
        {
            return Services.WebApplication.AddInterceptedUrl(url);
        }

        public bool RemoveInterceptedUrl(string url)
        {
            return Services.WebApplication.RemoveInterceptedUrl(url);
        }

        public bool IsInterceptedUrl(string url)
        {
            return Services.WebApplication.IsInterceptedUrl(url);
        }

        public bool ProcessProgress(int percent)
        {
            return Services.WebApplication.ProcessProgress(percent);
        }

        public bool ProcessDownload(string filePath)
        {
            return Services.WebApplication.ProcessDownload(filePath);
        }
    }
}

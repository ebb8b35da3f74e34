/*
 * Calls the add-in makes on the browser worker; the worker's Services.WebApplication implements
 * them, reached over IPC through WebAppProxy.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The browser worker, as the add-in calls it.
    /// </summary>
    public interface IWebApplication
    {
        bool Start();
        bool Terminate();
        IntPtr CreateWebView();
        bool Navigate(string url);
        bool NavigateExternal(string url);
        bool ExecuteJavaScript(string script, bool async);
        bool AddInterceptedUrl(string url);
        bool RemoveInterceptedUrl(string url);
        /// <summary>
        /// Asked before each navigation; true cancels it and opens the address externally.
        /// </summary>
        bool IsInterceptedUrl(string url);
        bool ProcessProgress(int percent);
        bool ProcessDownload(string filePath);
    }
}

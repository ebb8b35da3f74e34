namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The add-in side of the browser pane, as the worker process calls it.
    /// </summary>
    public interface ICadApplication
    {
        bool Connect(string webView2Service, string webView2Proxy);
        bool Disconnect(string webView2Service, string webView2Proxy);
        bool ProcessProgress(int percent);
        bool ProcessDownload(string downloadPath);
        bool Navigate(string url);
    }
}

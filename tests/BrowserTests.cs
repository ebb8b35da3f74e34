/*
 * Tests for the embedded browser on both sides of its process boundary. BrowserPaneTests run
 * inside the shared started add-in and swap the static Services.WebApplication and
 * Services.CadApplication slots for test doubles, restoring them in finally so later tests see the
 * originals. WorkerTests drive WebView2Application as the worker process would: Run starts it on
 * an STA thread of its own, waits until its message loop idles, hands the test a browser window,
 * then terminates and joins the thread. Other tests parse the worker's arguments, launch the built
 * worker executable under mono, and follow navigation, script calls and downloads from the
 * add-in's proxies to the window and the CAD side.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;

// The pane's side in the started add-in: on this machine its IPC cannot start, so the pane is unavailable.
[Collection("Addin")]
public class BrowserPaneTests
{
    /// <summary>
    /// The collection's shared fixture; its Controlled application is the one the add-in registered
    /// its ribbon commands on.
    /// </summary>
    private readonly AddinFixture addin;

    public BrowserPaneTests(AddinFixture fixture) { addin = fixture; }

    [Fact]
    public void BrowserButton_NavigatesTheWorker_ThenReportsThePaneUnavailable_WithoutHanging()
    {
        // Never started, so it only raises NavigationRequested; the handler records every URL the
        // command asks it to open.
        var worker = new WebView2Application(new WebView2Configuration());
        var urls = new List<string>();
        worker.NavigationRequested += (s, e) => urls.Add(e.Url);
        // Services is static and shared by the whole collection, so the current web application is
        // kept here and put back in finally.
        IWebApplication web = Services.WebApplication;
        Services.WebApplication = worker;
        try
        {
            string log = null;
            // The press runs on a pool thread so that a command that blocks turns into a failed
            // Wait below instead of a stuck test run; Capture returns the logged output, which
            // includes the TaskDialog text.
            Task press = Task.Run(() => log = Host.Capture(() => Host.Press(addin.Controlled, new UIApplication(new Autodesk.Revit.ApplicationServices.Application()), "Browser")));
            Assert.True(press.Wait(10000), "the command hangs");
            // Rethrows an exception from the press itself, unwrapped from the AggregateException
            // that Wait would give.
            press.GetAwaiter().GetResult();
            // Exactly one navigation happened, to the catalog page, before the pane was found
            // unavailable.
            Assert.Equal(new[] { "https://example.com/catalog" }, urls);
            Assert.Contains("[TaskDialog] BelriTia: Der eingebettete Browser ist im Moment nicht verfügbar", log);
            // The failed start must not leave the pane marked as open.
            Assert.False(GuiManager.Instance().IsBrowserPaneOpen());
        }
        finally
        {
            Services.WebApplication = web;
        }
    }

    [Fact]
    public void CadAppProxy_ForwardsTheWorkersCallsToThePaneApplication()
    {
        // The pane application stands in as the CAD side; its DownloadReady event carries what the
        // worker hands over.
        var pane = new GuiBrowserPaneApplication();
        var worker = new WebView2Application(new WebView2Configuration());
        string navigated = null, downloaded = null;
        worker.NavigationRequested += (s, e) => navigated = e.Url;
        pane.DownloadReady += (s, e) => downloaded = e.Url;
        // Both static slots are saved; WebApplication is then set to null so the first Navigate
        // has no worker to reach.
        ICadApplication cad = Services.CadApplication;
        IWebApplication web = Services.WebApplication;
        Services.CadApplication = pane;
        Services.WebApplication = null;
        try
        {
            var proxy = new CadAppProxy();
            Assert.False(proxy.Navigate("https://example.com/none")); // no worker connected
            // Once a worker is set, the same proxy reaches it without being recreated, so it looks
            // Services up on each call.
            Services.WebApplication = worker;
            Assert.True(proxy.Navigate("https://example.com/a"));
            // The path passed here comes back as the Url of the pane's DownloadReady event, as the
            // assertion below checks.
            Assert.True(proxy.ProcessDownload("/tmp/part.zip"));
            Assert.True(proxy.ProcessProgress(50));
            Assert.Equal("https://example.com/a", navigated);
            Assert.Equal("/tmp/part.zip", downloaded);
        }
        finally
        {
            // Both slots are restored even when an assertion fails, because later tests read them.
            Services.CadApplication = cad;
            Services.WebApplication = web;
        }
    }
}

// The worker process's classes, run as passive mode runs them: Start blocks in the dispatcher's message loop
// on a UI thread of its own, and the add-in's calls arrive on other threads.
public class WorkerTests
{
    /// <summary>
    /// Bounds, in milliseconds, every wait on the worker's thread; the script test uses half of it
    /// for the call that must not block.
    /// </summary>
    private const int Timeout = 10000;

    /// <summary>
    /// A passive worker (Standalone false), so progress and finished downloads go to
    /// Services.CadApplication; external URLs are only recorded.
    /// </summary>
    private sealed class Worker : WebView2Application
    {
        /// <summary>
        /// Adds take a lock because the worker may call NavigateExternal from its own UI thread
        /// while the test thread is running.
        /// </summary>
        public readonly List<string> External = new List<string>();
        public Worker() : base(new WebView2Configuration()) { Standalone = false; }
        public override bool NavigateExternal(string url) { lock (External) External.Add(url); return true; } // not the shell
    }

    /// <summary>
    /// CAD double recording each call as text; a download records whether the file still existed
    /// when it arrived, which shows the worker hands it over before deleting it.
    /// </summary>
    private sealed class Cad : ICadApplication
    {
        public readonly List<string> Calls = new List<string>();
        public bool Connect(string s, string p) => true;
        public bool Disconnect(string s, string p) => true;
        public bool ProcessProgress(int percent) { Calls.Add("progress " + percent); return true; }
        public bool ProcessDownload(string path) { Calls.Add("download " + File.Exists(path)); return true; }
        public bool Navigate(string url) => true;
    }

    /// <summary>Runs the worker on its UI thread with one browser window, then terminates it.</summary>
    private static void Run(Action<Worker, WebView2Control> test)
    {
        var worker = new Worker();
        // Set on the first Application.Idle on the worker's thread, that is once Start has entered
        // the message loop.
        var idle = new ManualResetEventSlim();
        // The Idle handler is attached on the worker's own thread before Start, since it fires
        // only for that thread's loop; a background thread cannot keep the test process alive if
        // Terminate fails.
        var thread = new Thread(() => { System.Windows.Forms.Application.Idle += (s, e) => idle.Set(); worker.Start(); }) { IsBackground = true };
        // Windows Forms and the browser control need a single-threaded apartment on their UI
        // thread.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        try
        {
            Assert.True(idle.Wait(Timeout), "the worker's UI thread does not run");
            // CreateWebView returns a window handle; FromHandle gives back the WebView2Control
            // behind it so tests can call the window directly.
            test(worker, (WebView2Control)Control.FromHandle(worker.CreateWebView()));
        }
        finally
        {
            // Terminate ends the message loop, so Start returns and the thread can be joined
            // within the timeout.
            worker.Terminate();
            Assert.True(thread.Join(Timeout), "the worker does not stop");
        }
    }

    [Fact]
    public void Arguments_AsThePaneStartsTheWorker_FillTheConfiguration()
    {
        // The pane's configuration supplies the service and proxy names it passes to the worker on
        // its command line.
        var pane = new GuiBrowserPaneConfiguration();
        WebView2Configuration c = Rentadex.BelriTia.Revit.Program.ReadConfiguration(new[] { "--passive", "true", "--revitservice", pane.RevitServiceName, "--revitproxy", pane.RevitProxyName });
        // The worker's own service and proxy names carry the current process id, e.g. id 4242
        // gives WebView2_4242; the web proxy name is fixed.
        int id = Process.GetCurrentProcess().Id;
        Assert.Equal(new object[] { true, pane.RevitServiceName, pane.RevitProxyName, "RentadexWebView2_" + id, "WebView2_" + id, "belritia" },
            new object[] { c.Passive, c.RevitService, c.RevitProxy, c.WebView2Service, c.WebView2Proxy, c.WebProxy });
        // Besides case, a trailing option with no value, here --startupurl, does not make parsing
        // fail.
        Assert.True(Rentadex.BelriTia.Revit.Program.ReadConfiguration(new[] { "--PASSIVE", "True", "--startupurl" }).Passive); // names and value in any case
    }

    [Fact]
    public void Worker_StartsStandaloneInItsWindow()
    {
        // Runs the built worker under mono without the shell, with standard error redirected so
        // its messages can be read below.
        var start = new ProcessStartInfo("mono", "\"" + Host.Out("ifrevitworker.exe") + "\"") { UseShellExecute = false, RedirectStandardError = true };
        using (Process worker = Process.Start(start))
        {
            try
            {
                // The window loads; this machine lacks WebView2's runtime, which the window reports.
                Task<string> line = Task.Run(() =>
                {
                    string l;
                    // Skips every line until the expected start failure; the loop also ends with
                    // null if the process closes standard error first.
                    while ((l = worker.StandardError.ReadLine()) != null && !l.StartsWith("WebView2 could not start")) { } // X's own warnings
                    return l;
                });
                // Thirty seconds, since this waits for a whole process to start and open its
                // window.
                Assert.True(line.Wait(30000), "the worker's window does not load");
                Assert.NotNull(line.Result);
                // Reporting the missing runtime must not end the process; its window stays up.
                Assert.False(worker.HasExited);
            }
            finally
            {
                // The worker is killed if still running, then given a bounded wait so the test
                // cannot hang on it.
                if (!worker.HasExited) worker.Kill();
                worker.WaitForExit(Timeout);
            }
        }
    }

    [Fact]
    public void Navigation_IsFollowedByTheWindow_InterceptedUrlsGoExternal_RepeatsAreSuppressed()
    {
        Run((worker, window) =>
        {
            IWebApplication web = Services.WebApplication;
            Services.WebApplication = worker; // the add-in's calls come in through WebAppProxy
            try
            {
                var proxy = new WebAppProxy();
                // Added twice, so after one removal one entry remains and the URL is still
                // intercepted.
                proxy.AddInterceptedUrl("https://shop.example.com/x");
                proxy.AddInterceptedUrl("https://shop.example.com/x");
                Assert.True(proxy.RemoveInterceptedUrl("https://shop.example.com/x")); // one of the two
                // An intercepted URL is accepted and passed to NavigateExternal instead of the
                // window.
                Assert.True(proxy.Navigate("https://shop.example.com/x"));
                // Differing only in case, this counts as a repeat of the last URL and is refused.
                Assert.False(proxy.Navigate("HTTPS://SHOP.EXAMPLE.COM/X"));
                // Not intercepted, so this one is queued for the window itself.
                Assert.True(proxy.Navigate("https://example.com/portal"));
                // An empty Invoke returns only after the window's thread has run everything queued
                // before it.
                window.Invoke(new Action(() => { })); // the window has followed both
                Assert.Equal(new[] { "https://shop.example.com/x" }, worker.External);
                // The portal page's script hands over downloads: an external one goes to the shell.
                Assert.True(worker.WebProxy.DownloadReady(new DownloadReady { url = "https://files.example.com/p.zip", isExternal = true }));
                // A download without isExternal is opened in the window, which is why the worker's
                // Url becomes its address.
                Assert.True(worker.WebProxy.DownloadReady(new DownloadReady { url = "https://example.com/p.zip" }));
                // The external download joined the intercepted URL in External, in call order.
                Assert.Equal(new[] { "https://shop.example.com/x", "https://files.example.com/p.zip" }, worker.External);
                Assert.Equal("https://example.com/p.zip", worker.Url);
            }
            finally
            {
                Services.WebApplication = web;
            }
        });
    }

    [Fact]
    public void ScriptRequests_SyncWaitsForTheWindowsThread_AsyncDoesNot()
    {
        Run((worker, window) =>
        {
            // Kept unset until the end so the window's thread stays blocked inside the queued
            // wait.
            var busy = new ManualResetEventSlim();
            // Queues a wait of up to Timeout on the window's thread, keeping it busy for the calls
            // below.
            window.BeginInvoke(new Action(() => busy.Wait(Timeout)));
            // With the second argument true the call returns within half the timeout although the
            // window cannot run the script yet.
            Assert.True(Task.Run(() => worker.ExecuteJavaScript("a()", true)).Wait(Timeout / 2), "async waits");
            Task sync = Task.Run(() => worker.ExecuteJavaScript("b()", false));
            // With false it blocks until the window's thread is free, so it is still running after
            // 500 ms.
            Assert.False(sync.Wait(500), "sync does not wait");
            // Freeing the window lets the queued script run and the synchronous call return.
            busy.Set();
            Assert.True(sync.Wait(Timeout));
        });
    }

    [Fact]
    public void ProgressAndFinishedDownloads_GoToTheCad_WhenPassive_StandaloneKeepsThem()
    {
        Run((worker, window) =>
        {
            var cad = new Cad();
            ICadApplication saved = Services.CadApplication;
            Services.CadApplication = cad;
            // Two real files, so the test can see which download is deleted after processing and
            // which is kept.
            string[] files = { Path.GetTempFileName(), Path.GetTempFileName() };
            try
            {
                // 50 of 200 bytes is reported to the CAD side as 25 percent.
                Assert.True(window.ReportProgress(50, 200));
                Assert.True(window.ReportProgress(7, 0)); // size unknown
                // In passive mode the CAD side receives the path while the file exists, and the
                // worker deletes it afterwards.
                Assert.True(window.CompleteDownload(files[0]));
                Assert.False(File.Exists(files[0])); // processed, then deleted
                // Standalone, neither progress nor downloads reach the CAD side, and the file is
                // kept.
                worker.Standalone = true;
                Assert.True(window.ReportProgress(50, 200));
                Assert.True(window.CompleteDownload(files[1]));
                Assert.True(File.Exists(files[1]));
                // Only the three calls from the passive phase were recorded.
                Assert.Equal(new[] { "progress 25", "progress 0", "download True" }, cad.Calls);
            }
            finally
            {
                Services.CadApplication = saved;
                // File.Delete does not throw for the file that is already gone.
                foreach (string f in files) File.Delete(f);
            }
        });
    }
}

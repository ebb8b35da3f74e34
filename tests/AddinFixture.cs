using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;

// Starts the add-in once per test run, as Revit does (RevitPluginLoaderNet.OnStartup registers the
// executors, commands, conversions and exporters), and shuts it down after. Use it with
// [Collection("Addin")]; Folder is a fresh temporary folder for outputs.
public sealed class AddinFixture : IDisposable
{
    public readonly UIControlledApplication Controlled;
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "belritia-tests-" + Guid.NewGuid().ToString("N"));
    private readonly RevitPluginLoaderNet loader = new RevitPluginLoaderNet();

    public AddinFixture()
    {
        Directory.CreateDirectory(Folder);
        Controlled = new UIControlledApplication(new UIApplication(new Application()));
        Assert.Equal(Result.Succeeded, loader.OnStartup(Controlled));
    }

    public void Dispose()
    {
        loader.OnShutdown(Controlled);
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

[CollectionDefinition("Addin")]
public class AddinCollection : ICollectionFixture<AddinFixture> { }

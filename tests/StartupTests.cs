using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;

/// <summary>The host's part: the files beside the tests, console capture, and pressing a ribbon button.</summary>
internal static class Host
{
    internal static string Out(string name) => Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), name);

    internal static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // Restoring in finally matters: if the action throws, later tests would otherwise write
        // into this discarded StringWriter.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// Passing true makes GetType throw on a missing class, so a wrong manifest or ribbon name
    /// fails here rather than with a null instance.
    /// </summary>
    internal static object Create(string assembly, string className) => Activator.CreateInstance(Assembly.LoadFrom(assembly).GetType(className, true));

    internal static bool Available(PushButton b, UIApplication ui) =>
        ((IExternalCommandAvailability)Create(b.AssemblyName, b.AvailabilityClassName)).IsCommandAvailable(ui, new CategorySet());

    /// <summary>As Revit does: the button's availability class, then its command class with the UI application.</summary>
    internal static void Press(UIControlledApplication controlled, UIApplication ui, string name)
    {
        PushButton b = controlled.GetRibbonPanels().SelectMany(p => p.GetItems()).OfType<PushButton>().Single(x => x.Name == name);
        Assert.True(Available(b, ui), name + " is unavailable");
        // A ref argument must be assigned before the call.
        string message = string.Empty;
        Assert.Equal(Result.Succeeded, ((IExternalCommand)Create(b.AssemblyName, b.ClassName)).Execute(new ExternalCommandData(ui), ref message, new ElementSet()));
    }
}

// Starts and stops the add-in itself, so it is not in the "Addin" collection (whose fixture is not alive
// while this runs); it leaves the singletons as it found them.
public class StartupTests
{
    [Fact]
    public void Manifest_StartsTheAddinWithTheEngineRibbon_AndShutdownTearsItDown()
    {
        var manifest = new XmlDocument();
        manifest.Load(Host.Out("RentadexBelriTia.addin"));
        var entry = (XmlElement)manifest.SelectSingleNode("/RevitAddIns/AddIn[@Type='Application']");
        var addin = (IExternalApplication)Host.Create(Host.Out(entry["Assembly"].InnerText), entry["FullClassName"].InnerText);
        var ui = new UIApplication(new Application());
        var controlled = new UIControlledApplication(ui);
        string log = Host.Capture(() => Assert.Equal(Result.Succeeded, addin.OnStartup(controlled)));
        // Shutdown runs in finally so a failed assertion still resets the singletons that the
        // "Addin" collection relies on.
        try
        {
            // The pane cannot start here (Mono's IPC): reported, and start-up goes on.
            Assert.Contains("[TaskDialog] BelriTia: Der eingebettete Browser ist im Moment nicht verfügbar", log);
            Assert.NotNull(RevitPluginNet.Instance());
            var definition = new XmlDocument();
            definition.Load(Host.Out("BelriTiaRibbon.xml"));
            // Each button becomes one "panel|name|text|command|availability|available" row,
            // compared in order with the ribbon's rows; a button is expected available unless it
            // says available="false".
            var expected = definition.SelectNodes("/Ribbon/Panel/Button").Cast<XmlElement>().Select(b => string.Join("|",
                ((XmlElement)b.ParentNode).GetAttribute("name"), b.GetAttribute("name"), b.GetAttribute("text"),
                "Rentadex.BelriTia.Revit.GuiCommandExecute" + b.GetAttribute("slot"), "Rentadex.BelriTia.Revit.GuiCommandCanExecute" + b.GetAttribute("slot"),
                b.GetAttribute("available") != "false"));
            var actual = controlled.GetRibbonPanels().SelectMany(p => p.GetItems().OfType<PushButton>().Select(b => string.Join("|",
                p.Name, b.Name, b.ItemText, b.ClassName, b.AvailabilityClassName, Host.Available(b, ui))));
            Assert.Equal(expected, actual);
            // A slot the engine defines no button for is unavailable too.
            Assert.False(new GuiCommandCanExecute6().IsCommandAvailable(ui, new CategorySet()));
        }
        finally
        {
            Assert.Equal(Result.Succeeded, addin.OnShutdown(controlled));
        }
        Assert.Null(GuiManager.Instance());
        Assert.Null(RevitPluginNet.Instance());
        Assert.Null(Services.CadApplication);
    }

    /// <summary>Laid out as ./run.sh start does: the loader in Revit's folder, the shared library, its packages and settings in Common/x64.</summary>
    [Fact]
    public void InstalledLayout_ExportsWithThePackagesBesideTheSharedLibrary()
    {
        // A fresh folder per run keeps earlier runs' files out of the layout.
        string root = Path.Combine(Path.GetTempPath(), "belritia-layout-" + Guid.NewGuid().ToString("N"));
        string revit = Directory.CreateDirectory(Path.Combine(root, "Revit")).FullName;
        string common = Directory.CreateDirectory(Path.Combine(root, "Common", "x64")).FullName;
        // On Linux the backslashes stay part of one file name, so this link, literally named
        // "..\Common\x64" in the Revit folder, makes Windows-style relative paths resolve to
        // Common/x64. WaitForExit ensures the link exists before the copies.
        System.Diagnostics.Process.Start("ln", "-s ../Common/x64 \"" + Path.Combine(revit, "..\\Common\\x64") + "\"").WaitForExit();
        // Only the loader, RevitAPI and the tests sit beside Revit; everything else, including the
        // shared library, goes to Common/x64.
        foreach (string file in Directory.GetFiles(Host.Out(".")))
            File.Copy(file, Path.Combine(new[] { "RevitAPI.dll", "RevitPluginLoaderNet.dll", "RentadexBelriTia.Tests.dll" }.Contains(Path.GetFileName(file)) ? revit : common, Path.GetFileName(file)));
        // ApplicationBase is the Revit folder, so assembly probing never sees Common/x64 and the
        // loader must find the shared library itself.
        AppDomain domain = AppDomain.CreateDomain("Revit", null, new AppDomainSetup { ApplicationBase = revit });
        try
        {
            domain.DoCallBack(StartAddin);
            domain.DoCallBack(ExportIges); // compiled after start-up, as the loader's InitInstance is
        }
        finally
        {
            // The domain is unloaded first so its loaded assemblies are released before the folder
            // is deleted.
            AppDomain.Unload(domain);
            Directory.Delete(root, true);
        }
    }

    private static void StartAddin() => new RevitPluginLoaderNet().OnStartup(new UIControlledApplication(new UIApplication(new Application())));

    private static void ExportIges() => FileExportUtils.Export(new Application().NewFamilyDocument(""), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Part.igs"), "IGES", null);
}

// The ribbon's commands in the started add-in, pressed as the host does, in the host's folder layout: the
// engine's arguments name ../Common/x64/SamplePart.* relative to Revit's folder.
[Collection("Addin")]
public class RibbonCommandTests : IDisposable
{
    private readonly AddinFixture addin;
    private readonly string cwd = Environment.CurrentDirectory;
    private readonly string common;
    private readonly UIApplication ui = new UIApplication(new Application());

    public RibbonCommandTests(AddinFixture fixture)
    {
        addin = fixture;
        // A folder per test keeps one test's SamplePart.rfa from being found by another.
        string root = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
        common = Directory.CreateDirectory(Path.Combine(root, "Common", "x64")).FullName;
        File.Copy(Host.Out("SamplePart.xml"), Path.Combine(common, "SamplePart.xml"));
        // With the Revit folder as the working directory, the engine's ../Common/x64 names the
        // folder created above.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(root, "Revit")).FullName;
    }

    public void Dispose() => Environment.CurrentDirectory = cwd;

    private void Press(string name) => Host.Press(addin.Controlled, ui, name);

    private static void Modify(Document doc, Action change)
    {
        using (var t = new Transaction(doc, "test")) { t.Start(); change(); t.Commit(); }
    }

    [Fact]
    public void Licence_ReportsTheRefusal()
    {
        Assert.Contains("[TaskDialog] BelriTia: Die Master-Lizenz ist nicht gültig.", Host.Capture(() => Press("License")));
    }

    [Fact]
    public void LoadPlaceReplace_BuildTheFamily_PlaceItAgainWhenLoaded_AndGiveTheSelectionTheType()
    {
        Document project = ui.Application.NewProjectDocument(UnitSystem.Metric);
        ui.Activate(project);
        Press("LoadPS3");
        Assert.True(File.Exists(Path.Combine(common, "SamplePart.rfa")));
        Press("Place");
        // From a folder without the file, the family already in the project is placed again.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(addin.Folder, Guid.NewGuid().ToString("N"), "Revit")).FullName;
        Press("Place");
        var placed = new FilteredElementCollector(project).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
        Assert.Equal(new[] { "SamplePart DN50", "SamplePart DN50" }, placed.Select(i => i.Symbol.Family.Name + " " + i.Symbol.Name));
        // The second Place reuses the loaded family instead of loading a second one.
        Assert.Single(new FilteredElementCollector(project).OfClass(typeof(Family)));

        Modify(project, () => placed[0].Symbol = (FamilySymbol)placed[0].Symbol.Duplicate("DN80"));
        // The view in the selection is not a family instance; the command must pass over it.
        ui.ActiveUIDocument.Selection.SetElementIds(new[] { placed[0].Id, project.ActiveView.Id });
        Press("ReplaceComponents");
        Assert.Equal("DN50", placed[0].Symbol.Name);
    }

    [Fact]
    public void DisplayThenUpdateAttributes_AddsParameters_AndSetsThemOnTheNamedTypeNotTheCurrent()
    {
        Press("LoadPS3");
        Press("Display");
        Document family = ui.ActiveUIDocument.Document;
        Assert.Equal(Path.Combine(common, "SamplePart.rfa"), family.PathName);
        FamilyManager manager = family.FamilyManager;
        FamilyType dn50 = manager.CurrentType;
        FamilyType dn80 = null;
        // NewType makes DN80 the current type, so the command has to pick DN50 by name.
        Modify(family, () => dn80 = manager.NewType("DN80"));

        Press("ReplaceAttributes");
        Press("ReplaceAttributes"); // again: the parameters exist, values are set again
        // 120 mm in Revit's internal feet: 120 / 304.8 ≈ 0.393701, checked to 9 decimals.
        Assert.Equal(120 / 304.8, dn50.AsDouble(manager.get_Parameter("LENGTH")).Value, 9);
        Assert.Equal("A-100", dn50.AsString(manager.get_Parameter("ARTICLE")));
        Assert.Null(dn80.AsString(manager.get_Parameter("ARTICLE")));
    }
}

// The catalog engine's part and no more: starts the add-in in the host, builds and places the sample part with
// the ribbon's commands and selects it; then, as an engine script does from its own thread, goes from
// SelectionManagerProxy.Instance().GetSelection() to the selected type and its family, writes a type parameter
// and exports the type to each format. Run by ./run.sh example from Revit's folder of the layout.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;

public static class Example
{
    public static void Main()
    {
        var host = new RevitHost.Host(new Application());
        foreach (var addin in host.Load("RentadexBelriTia.addin")) addin.OnStartup(host.Controlled);
        // The sample part is built, given the parameters LENGTH and ARTICLE in its family, and placed in a new project.
        foreach (string line in new[] { "press LoadPS3", "press Display", "press ReplaceAttributes", "new project", "press Place" }) host.Run(line);
        host.Run("select " + new FilteredElementCollector(host.UI.ActiveUIDocument.Document).OfClass(typeof(FamilyInstance)).First().Id);
        // The script runs on its own thread; this one, Revit's API thread, runs the calls the proxies forward.
        var script = new Thread(Script);
        script.Start();
        while (!script.Join(10)) ExternalEvent.RunPending(host.UI);
        foreach (var addin in host.AddIns) addin.OnShutdown(host.Controlled);
    }

    // Compiled when called, after start-up: the loader resolves ifrevitshared from then on.
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void Script()
    {
        ModelRepresentationProxy type = SelectionManagerProxy.Instance().GetSelection().Single().GetContext();
        Console.WriteLine("selected type " + type.GetName() + " of family " + type.GetOwner().GetName());
        AttributeProxy article = type.GetAttributes().Single(a => a.GetName() == "ARTICLE");
        Console.WriteLine("ARTICLE = " + article.GetValue());
        article.SetValue("A-200");
        Console.WriteLine("ARTICLE = " + article.GetValue() + " after writing A-200");
        string folder = Directory.CreateDirectory("../export").FullName;
        Console.WriteLine("exports to " + folder + ":");
        foreach (string format in new[] { "SAT", "STL", "CSV", "STEP", "IGES", "PSM", "ZJV" })
        {
            string file = Path.Combine(folder, type.GetName() + "." + format.ToLowerInvariant());
            int status = type.ExportToFile(file, format, null);
            Console.WriteLine("  " + format + ": " + status + ", " + Path.GetFileName(file) + " " + (File.Exists(file) ? new FileInfo(file).Length : 0) + " bytes");
        }
    }
}

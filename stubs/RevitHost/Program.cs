// Stands in for the Revit host program: only the part that loads an add-in. It reads an .addin
// manifest, loads the named assembly, creates the named IExternalApplication, calls OnStartup, then
// takes typed commands on stdin (one a line, see Help) and calls OnShutdown on quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        internal const string Help = "commands: ribbon | press <button> | new project|family | open <file> | doc | select <id> [<id> ...] | events | quit";

        public static int Main(string[] args)
        {
            if (args.Length != 1) { Console.Error.WriteLine("usage: RevitHost.exe <manifest.addin>"); return 2; }
            var host = new Host(new Application());
            foreach (var addin in host.Load(args[0]))
                Console.WriteLine("[host] started " + addin.GetType().FullName + ": " + addin.OnStartup(host.Controlled));
            Console.WriteLine(Help);
            // stdin is read on its own thread; this (the API) thread runs external events while idle,
            // as Revit does, so add-in code waiting on another thread gets its call run.
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            new System.Threading.Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                string line;
                try
                {
                    if (!lines.TryTake(out line, 50)) { ExternalEvent.RunPending(host.UI); continue; }
                    line = line.Trim();
                    if (line == "quit") break;
                    if (line.Length > 0) host.Run(line);
                }
                catch (Exception e) { Console.WriteLine("[host] error: " + e); }
            }
            foreach (var addin in host.AddIns)
                Console.WriteLine("[host] shut down " + addin.GetType().FullName + ": " + addin.OnShutdown(host.Controlled));
            return 0;
        }
    }

    public class Host
    {
        public readonly UIApplication UI;
        public readonly UIControlledApplication Controlled;
        public readonly List<IExternalApplication> AddIns = new List<IExternalApplication>();

        public Host(Application app)
        {
            UI = new UIApplication(app);
            Controlled = new UIControlledApplication(UI);
        }

        /// <summary>Creates each Application entry of the manifest; Assembly is relative to the manifest.</summary>
        public IEnumerable<IExternalApplication> Load(string manifest)
        {
            var xml = new XmlDocument();
            xml.Load(manifest);
            string dir = Path.GetDirectoryName(Path.GetFullPath(manifest));
            foreach (XmlElement e in xml.SelectNodes("/RevitAddIns/AddIn[@Type='Application']"))
            {
                var asm = Assembly.LoadFrom(Path.Combine(dir, e["Assembly"].InnerText));
                var addin = (IExternalApplication)Activator.CreateInstance(asm.GetType(e["FullClassName"].InnerText, true));
                AddIns.Add(addin);
                yield return addin;
            }
        }

        public void Run(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 2);
            string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
            switch (w[0])
            {
                case "ribbon":
                    foreach (var panel in Controlled.GetRibbonPanels())
                    {
                        Console.WriteLine("panel " + panel.Name);
                        foreach (var b in panel.GetItems().OfType<PushButton>())
                            Console.WriteLine("  button " + b.Name + " \"" + b.ItemText + "\" " + b.ClassName + (IsAvailable(b) ? "" : " (unavailable)"));
                    }
                    break;
                case "press":
                    var button = Controlled.GetRibbonPanels().SelectMany(p => p.GetItems()).OfType<PushButton>().FirstOrDefault(b => b.Name == arg);
                    if (button == null) { Console.WriteLine("[host] no button " + arg); break; }
                    if (!IsAvailable(button)) { Console.WriteLine("[host] " + arg + " is unavailable"); break; }
                    var command = (IExternalCommand)Create(button.AssemblyName, button.ClassName);
                    string message = string.Empty;
                    Console.WriteLine("[host] " + arg + ": " + command.Execute(new ExternalCommandData(UI), ref message, new ElementSet()) + " " + message);
                    RunEvents();
                    break;
                case "new":
                    var doc = arg == "family" ? UI.Application.NewFamilyDocument(string.Empty) : UI.Application.NewProjectDocument(UnitSystem.Metric);
                    UI.Activate(doc);
                    Console.WriteLine("[host] active document: " + doc.Title);
                    break;
                case "open":
                    Console.WriteLine("[host] active document: " + UI.OpenAndActivateDocument(arg).Document.Title);
                    break;
                case "doc":
                    var active = UI.ActiveUIDocument;
                    if (active == null) { Console.WriteLine("[host] no active document"); break; }
                    Console.WriteLine("[host] " + active.Document.Title + (active.Document.IsFamilyDocument ? " (family)" : " (project)"));
                    foreach (var e in new FilteredElementCollector(active.Document))
                        Console.WriteLine("  " + e.Id + " " + e.GetType().Name + " " + e.Name);
                    break;
                case "select":
                    var selecting = UI.ActiveUIDocument;
                    if (selecting == null) { Console.WriteLine("[host] no active document"); break; }
                    selecting.Selection.SetElementIds(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => new ElementId(long.Parse(id))).ToList());
                    Console.WriteLine("[host] selected " + selecting.Selection.GetElementIds().Count + " element(s)");
                    foreach (var e in selecting.Selection.GetElementIds().Select(selecting.Document.GetElement))
                        Console.WriteLine("  " + e.Id + " " + e.GetType().Name + " " + e.Name);
                    break;
                case "events":
                    RunEvents();
                    break;
                default:
                    Console.WriteLine(Program.Help);
                    break;
            }
        }

        /// <summary>Runs the external events raised so far on this (the API) thread.</summary>
        public void RunEvents()
        {
            Console.WriteLine("[host] ran " + ExternalEvent.RunPending(UI) + " external event(s)");
        }

        bool IsAvailable(PushButton b)
        {
            if (string.IsNullOrEmpty(b.AvailabilityClassName)) return b.Enabled;
            var check = (IExternalCommandAvailability)Create(b.AssemblyName, b.AvailabilityClassName);
            return check.IsCommandAvailable(UI, new CategorySet());
        }

        static object Create(string assemblyPath, string className)
        {
            return Activator.CreateInstance(Assembly.LoadFrom(assemblyPath).GetType(className, true));
        }
    }
}

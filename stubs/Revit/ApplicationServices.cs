// Stands in for Revit's API (RevitAPI.dll): Autodesk.Revit.ApplicationServices (Application, ControlledApplication),
// Autodesk.Revit.Attributes and the exporters' options, written from the add-in's calls. One Application is the
// session: it holds the open documents and the documents saved in this session (so a saved family can be loaded
// or opened again).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        internal readonly List<Document> documents = new List<Document>();
        internal readonly Dictionary<string, Document> saved = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The host program creates the session.</summary>
        public Application() { Create = new Autodesk.Revit.Creation.Application(); }
        public Autodesk.Revit.Creation.Application Create { get; }
        public string SharedParametersFilename { get; set; } = string.Empty;

        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename)) return null;
            return DefinitionFile.Read(SharedParametersFilename);
        }

        /// <summary>
        /// Both overloads ignore their argument and give an empty project with one 3D view named
        /// "{3D}", while Revit builds the project from the given unit system or template.
        /// </summary>
        public Document NewProjectDocument(UnitSystem unitSystem) => new Document(this, false, null);
        public Document NewProjectDocument(string templateFileName) => new Document(this, false, null);
        /// <summary>
        /// The template file is ignored: the family gets only the two centre reference planes,
        /// while Revit builds it from the template.
        /// </summary>
        public Document NewFamilyDocument(string templateFileName)
        {
            var d = new Document(this, true, null);
            d.InitFamilyTemplate();
            return d;
        }

        /// <summary>
        /// The file's content is never read: a path saved in this session gives back that same
        /// in-memory document, and any other existing file opens as an empty document.
        /// </summary>
        public Document OpenDocumentFile(string fileName)
        {
            var d = OpenSaved(fileName);
            if (d == null) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file does not exist or is not a Revit file: " + fileName);
            if (!documents.Contains(d)) documents.Add(d);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(d));
            return d;
        }
        /// <summary>The document saved at path in this session, or a new empty one for another existing .rvt/.rfa file; null if none.</summary>
        internal Document OpenSaved(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.GetFullPath(path);
            if (saved.TryGetValue(full, out var d)) return d;
            if (!File.Exists(full)) return null;
            bool family = string.Equals(Path.GetExtension(full), ".rfa", StringComparison.OrdinalIgnoreCase);
            d = new Document(this, family, full);
            if (family) d.InitFamilyTemplate();
            documents.Remove(d);
            return saved[full] = d;
        }

        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        internal void RaiseFailuresProcessing(FailuresProcessingEventArgs a) => FailuresProcessing?.Invoke(this, a);
    }

    /// <summary>The session as an IExternalApplication sees it at startup; events go to the session.</summary>
    public partial class ControlledApplication
    {
        private readonly Application app;
        public ControlledApplication(Application app) { this.app = app; }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>What a family template gives a new family: the two centre reference planes.</summary>
        internal void InitFamilyTemplate()
        {
            building = true;
            new ReferencePlane(this, new XYZ(0, -1, 0), new XYZ(0, 1, 0), XYZ.BasisZ) { Name = "Center (Left/Right)" };
            new ReferencePlane(this, new XYZ(-1, 0, 0), new XYZ(1, 0, 0), XYZ.BasisZ.Negate()) { Name = "Center (Front/Back)" };
            building = false;
        }

        /// <summary>
        /// Writes a text listing of each solid's face points instead of an ACIS SAT file, and
        /// ignores the views and options that Revit uses to choose what to export.
        /// </summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, SATExportOptions options) => WriteExport(folder, name, ".sat", "SAT", null);
        private bool WriteExport(string folder, string name, string ext, string format, ICollection<ElementId> only)
        {
            if (!Directory.Exists(folder)) throw new Autodesk.Revit.Exceptions.ArgumentException("The folder does not exist: " + folder);
            var path = Path.Combine(folder, Path.GetExtension(name).Length > 0 ? name : name + ext);
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("{0} export of {1}", format, Title);
                foreach (var e in elements.Values.OrderBy(x => x.Id.Value))
                {
                    if (only != null && !only.Contains(e.Id)) continue;
                    if (e is CombinableElement c && c.Combination != null) continue;
                    var g = e.get_Geometry(new Options());
                    if (g == null) continue;
                    foreach (var s in g.OfType<Solid>())
                    {
                        w.WriteLine("body {0} {1} faces {2}", e.Id, e.GetType().Name, s.Faces.Size);
                        foreach (Face f in s.Faces)
                            foreach (var p in f.Points())
                                w.WriteLine("  v {0} {1} {2}", Invariant.Of(p.X), Invariant.Of(p.Y), Invariant.Of(p.Z));
                    }
                }
            }
            return true;
        }
    }

    public partial class SATExportOptions { }

    internal static class Invariant
    {
        internal static string Of(double d) => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// Only Manual exists here, while Revit also has ReadOnly.
    /// </summary>
    public enum TransactionMode { Manual }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public partial class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode mode) { Mode = mode; } public TransactionMode Mode { get; } }
}

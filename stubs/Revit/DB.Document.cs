// Stands in for Revit's API (RevitAPI.dll): Document, ElementId, Element, Reference, Category and the
// element sets, written from the add-in's calls. Plain and in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { Value = id; }
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory c) { Value = (long)c; }
        public long Value { get; }
        public bool Equals(ElementId o) => !ReferenceEquals(o, null) && o.Value == Value;
        public override bool Equals(object o) => Equals(o as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId o) => Value.CompareTo(o.Value);
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public partial class Element : IDisposable
    {
        internal Document doc;
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal GeometryElement geometry;
        private string name = string.Empty;
        protected Element() { }
        internal Element(Document d) { d?.AddElement(this); }
        public Document Document => doc;
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public virtual string Name { get => name; set => name = value ?? string.Empty; }
        public Category Category { get; set; }
        internal ElementId typeId = ElementId.InvalidElementId;
        public virtual bool IsValidObject => doc != null && doc.elements.ContainsKey(Id) && doc.elements[Id] == this;
        public ParameterSet Parameters { get { var s = new ParameterSet(); foreach (var p in parameters) s.Insert(p); return s; } }
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public Parameter get_Parameter(BuiltInParameter p) => parameters.FirstOrDefault(q => q.Definition is InternalDefinition d && d.BuiltInParameter == p);
        public Parameter get_Parameter(Definition d) => parameters.FirstOrDefault(q => q.Definition == d || q.Definition.Name == d.Name);
        /// <summary>Adds (or returns) a parameter of this element; the stand-in's way to give elements Revit's built-in parameters.</summary>
        internal Parameter AddParameter(Definition d, object value = null)
        {
            var p = get_Parameter(d);
            if (p == null) { p = new Parameter(this, d); parameters.Add(p); }
            if (value != null) p.value = value;
            return p;
        }
        internal Parameter AddParameter(BuiltInParameter bip, string name, StorageType st, object value, bool readOnly = false, ForgeTypeId spec = null)
            => get_Parameter(bip) ?? AddParameter(new InternalDefinition(name, bip, st, spec) { readOnly = readOnly }, value);
        /// <summary>The element's solid (null if it has no geometry); the geometry element wraps it.</summary>
        internal virtual Solid GetSolid() => null;
        internal virtual void Invalidate() { geometry = null; }
        /// <summary>
        /// The options are ignored, so detail level and ComputeReferences change nothing, and the
        /// geometry is cached until Invalidate clears it, unlike Revit, which builds the geometry
        /// according to the options.
        /// </summary>
        public virtual GeometryElement get_Geometry(Options options)
        {
            if (geometry == null)
            {
                var s = GetSolid();
                if (s == null) return null;
                geometry = new GeometryElement(new List<GeometryObject> { s });
            }
            return geometry;
        }
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference?.geometryObject;
        /// <summary>
        /// The view is ignored, so every view gets the model box of the element's solid, while
        /// Revit can give a view-specific box.
        /// </summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view) => GetSolid()?.GetBoundingBox();
        public void Dispose() { }
        internal virtual void OnDeleted() { }
        internal virtual bool MoveBy(Transform t) => false;
        /// <summary>Elements deleted with this one (Revit deletes dependents too).</summary>
        internal virtual IEnumerable<Element> Dependents() => Enumerable.Empty<Element>();
    }

    public partial class Reference
    {
        internal GeometryObject geometryObject;
        public Reference(Element element) { ElementId = element.Id; }
        internal Reference(ElementId id, GeometryObject obj) { ElementId = id; geometryObject = obj; }
        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; internal set; }
        public UV UVPoint { get; internal set; }
    }

    public partial class Category
    {
        private static readonly Dictionary<BuiltInCategory, Category> builtIns = new Dictionary<BuiltInCategory, Category>();
        internal Category(string name, ElementId id) { Name = name; Id = id; }
        public string Name { get; set; }
        public ElementId Id { get; }
        internal static Category Get(BuiltInCategory c)
        {
            lock (builtIns)
            {
                if (!builtIns.TryGetValue(c, out var cat))
                {
                    // Revit gives categories their display names, such as "Generic Models", while
                    // here the name is the enum name without "OST_", so OST_GenericModel gives
                    // "GenericModel".
                    var n = c.ToString(); if (n.StartsWith("OST_")) n = n.Substring(4);
                    builtIns[c] = cat = new Category(n, new ElementId(c));
                }
                return cat;
            }
        }
    }

    /// <summary>Plain set with Revit's Insert/Contains/Size; the base of the stand-in's *Set classes.</summary>
    public partial class APIObjectSet<T> : IEnumerable<T>
    {
        internal readonly List<T> items = new List<T>();
        public bool Insert(T item) { if (items.Contains(item)) return false; items.Add(item); return true; }
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public partial class CategorySet : APIObjectSet<Category> { }
    public partial class ElementSet : APIObjectSet<Element> { }
    public partial class ParameterSet : APIObjectSet<Parameter> { }

    public partial class SaveAsOptions { public bool OverwriteExistingFile { get; set; } }

    public partial class Document : IDisposable
    {
        private static int nextId = 1000;
        internal readonly Dictionary<ElementId, Element> elements = new Dictionary<ElementId, Element>();
        internal readonly Dictionary<(ElementId, Face), ElementId> paint = new Dictionary<(ElementId, Face), ElementId>();
        internal readonly List<FailureMessage> failures = new List<FailureMessage>();
        internal Transaction transaction;
        private bool building;
        private FamilyManager familyManager;
        private Family ownerFamily;

        internal Document(Application app, bool isFamily, string path)
        {
            Application = app;
            IsFamilyDocument = isFamily;
            PathName = path ?? string.Empty;
            app?.documents.Add(this);
            building = true;
            if (isFamily)
            {
                familyManager = new FamilyManager(this);
                ownerFamily = new Family(this, Path.GetFileNameWithoutExtension(PathName));
            }
            var v = new View3D(this) { Name = "{3D}" };
            ActiveView = v;
            building = false;
        }
        public Application Application { get; }
        public bool IsFamilyDocument { get; }
        public bool IsModified { get; internal set; }
        public bool IsModifiable => transaction != null && transaction.GetStatus() == TransactionStatus.Started;
        public string PathName { get; private set; }
        public string Title => PathName.Length == 0 ? (IsFamilyDocument ? "Family1" : "Project1") : Path.GetFileNameWithoutExtension(PathName);
        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager : throw new InvalidOperationException("Not a family document.");
        public Family OwnerFamily => ownerFamily;
        public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Autodesk.Revit.Creation.FamilyItemFactory(this) : null;
        public Autodesk.Revit.Creation.Document Create => new Autodesk.Revit.Creation.Document(this);
        public View ActiveView { get; internal set; }

        internal void AddElement(Element e)
        {
            CheckModifiable();
            e.doc = this;
            // The counter is static, so ids run on across all documents of the process, with the
            // first element getting 1001, unlike Revit, whose element ids belong to each document.
            e.Id = new ElementId(System.Threading.Interlocked.Increment(ref nextId));
            elements[e.Id] = e;
            Journal(() => elements.Remove(e.Id));
            IsModified = true;
        }
        internal void CheckModifiable()
        {
            if (!building && !IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }
        internal IEnumerable<Element> AllElements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id, out var e) ? e : null;
        public Element GetElement(Reference r) => r == null ? null : GetElement(r.ElementId);

        public ICollection<ElementId> Delete(ElementId id) => Delete(new List<ElementId> { id });
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            CheckModifiable();
            var done = new List<ElementId>();
            var stack = new Stack<Element>(ids.Select(GetElement).Where(e => e != null));
            if (stack.Count == 0 && ids.Count > 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
            while (stack.Count > 0)
            {
                var e = stack.Pop();
                if (!elements.Remove(e.Id)) continue;
                done.Add(e.Id);
                Journal(() => Restore(e));
                e.OnDeleted();
                foreach (var d in e.Dependents()) stack.Push(d);
            }
            IsModified = true;
            return done;
        }
        internal void Restore(Element e) { elements[e.Id] = e; e.doc = this; }

        public FailureMessageKey PostFailure(FailureMessage m) { failures.Add(m); return new FailureMessageKey(failures.Count); }

        // Paint: keyed by element and face (faces come from the element's cached solid).
        public void Paint(ElementId elementId, Face face, ElementId materialId)
        {
            CheckModifiable();
            if (GetElement(elementId) == null || face == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The element or face is not valid for painting.");
            Keep((elementId, face));
            paint[(elementId, face)] = materialId;
        }
        public bool IsPainted(ElementId elementId, Face face) => paint.ContainsKey((elementId, face));
        private void Keep((ElementId, Face) key)
        {
            if (paint.TryGetValue(key, out var old)) Journal(() => paint[key] = old); else Journal(() => paint.Remove(key));
        }
        public ElementId GetPaintedMaterial(ElementId elementId, Face face) => paint.TryGetValue((elementId, face), out var m) ? m : ElementId.InvalidElementId;

        public GeomCombination CombineElements(CombinableElementArray members)
        {
            CheckModifiable();
            if (!IsFamilyDocument || members == null || members.Size < 2) throw new Autodesk.Revit.Exceptions.ArgumentException("Combining needs at least two elements of a family document.");
            var list = members.Cast<CombinableElement>().ToList();
            var boxes = list.Select(m => m.get_BoundingBox(null)).ToList();
            bool disjoint = true;
            for (int i = 0; i < boxes.Count && disjoint; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (boxes[i] != null && boxes[j] != null && Overlap(boxes[i], boxes[j])) { disjoint = false; break; }
            if (disjoint)
                PostFailure(new FailureMessage(BuiltInFailures.JoinElementsFailures.JoiningDisjointWarn).SetFailingElements(list.Select(m => m.Id).ToList()));
            return new GeomCombination(this, list);
        }
        private static bool Overlap(BoundingBoxXYZ a, BoundingBoxXYZ b) =>
            a.Min.X <= b.Max.X && b.Min.X <= a.Max.X && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y && a.Min.Z <= b.Max.Z && b.Min.Z <= a.Max.Z;

        // Saving writes a small text file listing the elements; loading a family reads the saved document back from memory.
        public void Save() { if (PathName.Length == 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has no path."); WriteTo(PathName); }
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            if (transaction != null && transaction.GetStatus() == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is open.");
            if (File.Exists(filepath) && !(options?.OverwriteExistingFile ?? false)) throw new Autodesk.Revit.Exceptions.FileArgumentAlreadyExistsException("The file already exists: " + filepath);
            PathName = Path.GetFullPath(filepath);
            if (IsFamilyDocument) ownerFamily.Name = Path.GetFileNameWithoutExtension(PathName);
            WriteTo(filepath);
        }
        /// <summary>
        /// Writes a text list of element ids, type names and names rather than a Revit file;
        /// reopening the path in this session gives back this same in-memory document through
        /// Application.OpenSaved, not one read from the file.
        /// </summary>
        private void WriteTo(string path)
        {
            using (var w = new StreamWriter(path))
            {
                w.WriteLine((IsFamilyDocument ? "RevitFamily " : "RevitProject ") + Title);
                foreach (var e in elements.Values.OrderBy(x => x.Id.Value))
                    w.WriteLine("{0}\t{1}\t{2}", e.Id, e.GetType().Name, e.Name);
            }
            Application.saved[Path.GetFullPath(path)] = this;
            IsModified = false;
        }
        public bool Close(bool saveModified)
        {
            if (transaction != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has an open transaction.");
            if (saveModified && IsModified && PathName.Length > 0) Save();
            Application?.documents.Remove(this);
            return true;
        }
        public void Dispose() { }

        public Family LoadFamily(Document targetDocument) => LoadFamily(targetDocument, null);
        /// <summary>Loads this family document into the target, which runs its own transaction for it (so none may be open there).</summary>
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions options)
        {
            if (!IsFamilyDocument) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only a family document can be loaded.");
            if (targetDocument.transaction != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The target document has an open transaction.");
            targetDocument.building = true;
            try { targetDocument.LoadFamilyFrom(this, options, out var family); return family; }
            finally { targetDocument.building = false; }
        }
        /// <summary>
        /// The file's content is not read: a family saved in this session loads its in-memory
        /// document, and any other existing .rfa loads as an empty family named after the file,
        /// while Revit reads the family from disk.
        /// </summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions options, out Family family)
        {
            CheckModifiable();
            family = null;
            var src = Application.OpenSaved(filename);
            return src != null && LoadFamilyFrom(src, options, out family);
        }
        /// <summary>False (family null) when a family of that name is there and the options do not reload it.</summary>
        internal bool LoadFamilyFrom(Document src, IFamilyLoadOptions options, out Family family)
        {
            CheckModifiable();
            string name = src.OwnerFamily.Name.Length > 0 ? src.OwnerFamily.Name : src.Title;
            family = elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == name);
            if (family != null)
            {
                var ids = family.GetFamilySymbolIds();
                bool inUse = elements.Values.OfType<FamilyInstance>().Any(i => i.Symbol != null && ids.Contains(i.Symbol.Id));
                bool overwrite = false;
                if (options == null || !options.OnFamilyFound(inUse, out overwrite)) { family = null; return false; }
                family.CopyFrom(src, overwrite);
                return true;
            }
            family = new Family(this, name);
            family.CopyFrom(src, false);
            return true;
        }
        public Document EditFamily(Family loadedFamily)
        {
            if (IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("EditFamily is not allowed during a transaction.");
            if (loadedFamily?.source == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The family cannot be edited.");
            var d = loadedFamily.source;
            if (!Application.documents.Contains(d)) Application.documents.Add(d);
            return d;
        }

        /// <summary>
        /// Neither Import overload reads the file: any existing file gives a bare ImportInstance at
        /// the chosen placement, while Revit imports the file's geometry.
        /// </summary>
        public bool Import(string file, DWGImportOptions options, View pDBView, out ElementId elementId)
        {
            CheckModifiable();
            elementId = ElementId.InvalidElementId;
            if (!File.Exists(file)) return false;
            var inst = new ImportInstance(this, file, options?.Placement ?? ImportPlacement.Origin);
            elementId = inst.Id;
            return true;
        }
        public ElementId Import(string file, SATImportOptions options, View pDBView)
        {
            CheckModifiable();
            if (!File.Exists(file)) throw new Autodesk.Revit.Exceptions.FileNotFoundException(file);
            return new ImportInstance(this, file, options?.Placement ?? ImportPlacement.Origin).Id;
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public partial class ApplicationException : System.ApplicationException { public ApplicationException(string m) : base(m) { } }
    public partial class InvalidOperationException : ApplicationException { public InvalidOperationException(string m) : base(m) { } }
    public partial class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string m) : base(m) { } }
    public partial class ArgumentException : ApplicationException { public ArgumentException(string m) : base(m) { } }
    public partial class ArgumentNullException : ArgumentException { public ArgumentNullException(string m) : base(m) { } }
    public partial class FileArgumentAlreadyExistsException : ArgumentException { public FileArgumentAlreadyExistsException(string m) : base(m) { } }
    public partial class FileNotFoundException : ArgumentException { public FileNotFoundException(string m) : base(m) { } }
    public partial class OperationCanceledException : ApplicationException { public OperationCanceledException(string m) : base(m) { } }
}

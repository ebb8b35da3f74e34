// Stands in for Revit's API (RevitAPI.dll): the model elements the add-in makes and reads (planes, curves,
// forms, combinations, groups, views, imports) and the element factories (Autodesk.Revit.Creation), written
// from the add-in's calls. A form's solid is built from its profile and cached, so faces keep their identity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ReferencePlane : Element
    {
        internal ReferencePlane(Document d, XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec) : base(d)
        {
            BubbleEnd = bubbleEnd; FreeEnd = freeEnd;
            Direction = (freeEnd - bubbleEnd).Normalize();
            Normal = Direction.CrossProduct(cutVec).Normalize();
        }
        public XYZ BubbleEnd { get; }
        public XYZ FreeEnd { get; }
        public XYZ Direction { get; }
        public XYZ Normal { get; private set; }
        public void Flip() { Normal = Normal.Negate(); }
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, BubbleEnd);
        public Reference GetReference() => new Reference(this);
    }

    public partial class SketchPlane : Element
    {
        private readonly Plane plane;
        internal SketchPlane(Document d, Plane p) : base(d) { plane = p; }
        public Plane GetPlane() => plane;
        public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document, plane);
        public static SketchPlane Create(Document document, ElementId datumId)
        {
            var rp = document.GetElement(datumId) as ReferencePlane ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a reference plane.");
            return new SketchPlane(document, rp.GetPlane());
        }
        public static SketchPlane Create(Document document, Reference planarFace)
        {
            var pf = planarFace?.geometryObject as PlanarFace;
            if (pf == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The reference is not a planar face.");
            return new SketchPlane(document, Plane.CreateByNormalAndOrigin(pf.FaceNormal, pf.Origin));
        }
    }

    public partial class Sketch : Element
    {
        internal Sketch(Document d, CurveArrArray profile, SketchPlane plane) : base(d) { Profile = profile; SketchPlane = plane; }
        public CurveArrArray Profile { get; }
        public SketchPlane SketchPlane { get; }
    }

    public partial class CurveElement : Element
    {
        internal CurveElement(Document d, Curve c, SketchPlane p) : base(d) { GeometryCurve = c; SketchPlane = p; }
        public Curve GeometryCurve { get; set; }
        public SketchPlane SketchPlane { get; set; }
    }
    public partial class ModelCurve : CurveElement { internal ModelCurve(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }
    public partial class ModelLine : ModelCurve { internal ModelLine(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }
    public partial class ModelArc : ModelCurve { internal ModelArc(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }
    public partial class DetailCurve : CurveElement { internal DetailCurve(Document d, Curve c, View v) : base(d, c, null) { View = v; } public View View { get; } }
    public partial class DetailLine : DetailCurve { internal DetailLine(Document d, Curve c, View v) : base(d, c, v) { } }
    public partial class DetailArc : DetailCurve { internal DetailArc(Document d, Curve c, View v) : base(d, c, v) { } }

    public partial class CombinableElement : Element
    {
        internal Solid solid;
        internal CombinableElement(Document d) : base(d) { }
        internal override Solid GetSolid() => solid ?? (solid = BuildSolid());
        internal virtual Solid BuildSolid() => null;
        internal override void Invalidate() { base.Invalidate(); solid = null; }
        public GeomCombination Combination => doc?.AllElements.OfType<GeomCombination>().FirstOrDefault(g => g.members.Contains(this));
    }

    public partial class GenericForm : CombinableElement
    {
        private bool isSolid;
        internal GenericForm(Document d, bool solid) : base(d)
        {
            isSolid = solid;
            Category = Category.Get(BuiltInCategory.OST_GenericModel);
            AddParameter(BuiltInParameter.ELEMENT_IS_CUTTING, "Solid/Void", StorageType.Integer, solid ? 0 : 1);
            AddParameter(BuiltInParameter.MATERIAL_ID_PARAM, "Material", StorageType.ElementId, ElementId.InvalidElementId);
            AddParameter(BuiltInParameter.IS_VISIBLE_PARAM, "Visible", StorageType.Integer, 1);
        }
        public bool IsSolid { get => isSolid; set { doc?.CheckModifiable(); isSolid = value; get_Parameter(BuiltInParameter.ELEMENT_IS_CUTTING).value = value ? 0 : 1; } }
        public bool Visible { get => get_Parameter(BuiltInParameter.IS_VISIBLE_PARAM).AsInteger() != 0; set => get_Parameter(BuiltInParameter.IS_VISIBLE_PARAM).Set(value ? 1 : 0); }
        public Category Subcategory { get; set; }
        public FamilyElementVisibility GetVisibility() => visibility ?? new FamilyElementVisibility(FamilyElementVisibilityType.Model);
        public void SetVisibility(FamilyElementVisibility v) { doc?.CheckModifiable(); visibility = v; }
        private FamilyElementVisibility visibility;
        internal IEnumerable<Element> owned = Enumerable.Empty<Element>();
        internal override IEnumerable<Element> Dependents() => owned;
    }

    public partial class Extrusion : GenericForm
    {
        internal Extrusion(Document d, bool solid, CurveArrArray profile, SketchPlane plane, double end) : base(d, solid)
        {
            Sketch = new Sketch(d, profile, plane); EndOffset = end;
            owned = new Element[] { Sketch };
        }
        public Sketch Sketch { get; }
        public double StartOffset { get => start; set { doc?.CheckModifiable(); start = value; Invalidate(); } }
        public double EndOffset { get => end; set { doc?.CheckModifiable(); end = value; Invalidate(); } }
        private double start, end;
        internal override Solid BuildSolid()
        {
            var n = Sketch.SketchPlane.GetPlane().Normal;
            var move = Transform.CreateTranslation(n.Multiply(Math.Min(start, end)));
            var loops = Sketch.Profile.Cast<CurveArray>().Select(a => CurveLoop.Create(a.Cast<Curve>().Select(c => c.CreateTransformed(move)).ToList())).ToList();
            return GeometryCreationUtilities.CreateExtrusionGeometry(loops, n, Math.Abs(end - start));
        }
    }

    public partial class Revolution : GenericForm
    {
        internal Revolution(Document d, bool solid, CurveArrArray profile, SketchPlane plane, Line axis, double startAngle, double endAngle) : base(d, solid)
        {
            Sketch = new Sketch(d, profile, plane);
            Axis = new ModelLine(d, axis, plane);
            StartAngle = startAngle; EndAngle = endAngle;
            owned = new Element[] { Sketch, Axis };
        }
        public Sketch Sketch { get; }
        public ModelCurve Axis { get; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        internal override Solid BuildSolid()
        {
            var axis = Axis.GeometryCurve;
            var o = axis.GetEndPoint(0);
            var z = (axis.GetEndPoint(1) - o).Normalize();
            var x = Sketch.SketchPlane.GetPlane().Normal.CrossProduct(z).Normalize();
            var frame = new Frame(o, x, z.CrossProduct(x), z);
            var loops = Sketch.Profile.Cast<CurveArray>().Select(a => CurveLoop.Create(a.Cast<Curve>().ToList())).ToList();
            return GeometryCreationUtilities.CreateRevolvedGeometry(frame, loops, StartAngle, EndAngle);
        }
    }

    public partial class CombinableElementArray : IEnumerable
    {
        private readonly List<CombinableElement> list = new List<CombinableElement>();
        public int Size => list.Count;
        public bool IsEmpty => list.Count == 0;
        public void Append(CombinableElement e) => list.Add(e);
        public void Insert(CombinableElement e, int index) => list.Insert(index, e);
        public void Clear() => list.Clear();
        public CombinableElement this[int index] { get => list[index]; set => list[index] = value; }
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public partial class GeomCombination : CombinableElement
    {
        internal readonly List<CombinableElement> members;
        internal GeomCombination(Document d, List<CombinableElement> m) : base(d) { members = m; Category = Category.Get(BuiltInCategory.OST_GenericModel); }
        public CombinableElementArray AllMembers { get { var a = new CombinableElementArray(); foreach (var m in members) a.Append(m); return a; } }
        public void AddMember(CombinableElement e) { doc?.CheckModifiable(); members.Add(e); Invalidate(); }
        public void RemoveMember(CombinableElement e) { doc?.CheckModifiable(); members.Remove(e); Invalidate(); }
        internal override Solid BuildSolid()
        {
            Solid s = null;
            foreach (var m in members)
            {
                var ms = m.GetSolid();
                if (ms == null) continue;
                bool cut = m is GenericForm f && !f.IsSolid;
                s = s == null ? (cut ? null : ms) : BooleanOperationsUtils.ExecuteBooleanOperation(s, ms, cut ? BooleanOperationsType.Difference : BooleanOperationsType.Union);
            }
            return s;
        }
    }

    public partial class Group : Element
    {
        internal readonly List<ElementId> members;
        internal Group(Document d, ICollection<ElementId> ids) : base(d)
        {
            members = ids.ToList();
            foreach (var id in members) { var e = d.GetElement(id); if (e != null) e.GroupId = Id; }
        }
        public IList<ElementId> GetMemberIds() => members.ToList();
        public ICollection<ElementId> UngroupMembers()
        {
            doc.CheckModifiable();
            foreach (var id in members) { var e = doc.GetElement(id); if (e != null) e.GroupId = ElementId.InvalidElementId; }
            doc.Delete(Id);
            return members.ToList();
        }
        internal override IEnumerable<Element> Dependents() => members.Select(i => doc.GetElement(i)).Where(e => e != null).ToList();
    }

    public partial class View : Element
    {
        internal View(Document d) : base(d) { }
        public bool IsTemplate { get; internal set; }
        public ViewType ViewType { get; internal set; } = ViewType.ThreeD;
        public int Scale { get; set; } = 100;
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Fine;
        public DisplayStyle DisplayStyle { get; set; } = DisplayStyle.Shading;
        public XYZ ViewDirection { get; internal set; } = new XYZ(-1, 1, -1).Normalize();
        public XYZ UpDirection { get; internal set; } = new XYZ(-1, 1, 2).Normalize();
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public SketchPlane SketchPlane { get; set; }
    }

    public enum ViewType { Undefined, FloorPlan, EngineeringPlan, AreaPlan, CeilingPlan, Elevation, Section, Detail, ThreeD, Schedule, DraftingView, DrawingSheet, Legend, Report, ProjectBrowser, SystemBrowser, CostReport, LoadsReport, PresureLossReport, PanelSchedule, ColumnSchedule, Walkthrough, Rendering, SystemsAnalysisReport, Internal }
    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
    public enum DisplayStyle { Undefined, Wireframe, HLR, Shading, ShadingWithEdges, Rendering, Realistic, FlatColors, RealisticWithEdges }
    public enum ViewFamily { Invalid, ThreeDimensional, FloorPlan, CeilingPlan, Elevation, Section, Drafting, Legend, Schedule, Sheet }

    public partial class View3D : View
    {
        internal View3D(Document d) : base(d) { }
        public bool IsPerspective => false;
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId) { document.CheckModifiable(); return new View3D(document); }
    }

    public partial class ViewFamilyType : ElementType
    {
        internal ViewFamilyType(Document d, ViewFamily f) : base(d) { ViewFamily = f; }
        public ViewFamily ViewFamily { get; }
    }

    public enum ImageTypeSource { Import, Link }
    public partial class ImageTypeOptions
    {
        public ImageTypeOptions(string path, bool useRelativePath, ImageTypeSource source) { Path = path; UseRelativePath = useRelativePath; SourceType = source; }
        public string Path { get; set; }
        public bool UseRelativePath { get; set; }
        public ImageTypeSource SourceType { get; set; }
    }
    public partial class ImageType : ElementType
    {
        private ImageType(Document d, ImageTypeOptions o) : base(d) { Path = o.Path; Name = System.IO.Path.GetFileName(o.Path); }
        public string Path { get; }
        public static ImageType Create(Document document, ImageTypeOptions options)
        {
            if (!File.Exists(options.Path)) throw new Autodesk.Revit.Exceptions.FileNotFoundException(options.Path);
            return new ImageType(document, options);
        }
    }

    public enum ImportPlacement { Origin, Centered, Shared, Site, Unused }
    public enum ImportUnit { Default, Foot, Inch, Meter, Decimeter, Centimeter, Millimeter, Custom }
    public partial class BaseImportOptions
    {
        public ImportPlacement Placement { get; set; } = ImportPlacement.Centered;
        public ImportUnit Unit { get; set; } = ImportUnit.Default;
        public bool ThisViewOnly { get; set; }
        public bool AutoCorrectAlmostVHLines { get; set; }
    }
    public partial class DWGImportOptions : BaseImportOptions { }
    public partial class SATImportOptions : BaseImportOptions { }

    public partial class ImportInstance : Element
    {
        internal ImportInstance(Document d, string file, ImportPlacement placement) : base(d) { Name = Path.GetFileName(file); FilePath = file; Placement = placement; }
        internal string FilePath { get; }
        internal ImportPlacement Placement { get; }
        public bool IsLinked => false;
        public Transform GetTransform() => Transform.Identity;
        public Transform GetTotalTransform() => Transform.Identity;
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class ItemFactoryBase
    {
        internal readonly DB.Document doc;
        internal ItemFactoryBase(DB.Document d) { doc = d; }
        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane) =>
            curve is Line ? new ModelLine(doc, curve, sketchPlane) : curve is Arc ? (ModelCurve)new ModelArc(doc, curve, sketchPlane) : new ModelCurve(doc, curve, sketchPlane);
        public DetailCurve NewDetailCurve(View view, Curve geometryCurve) =>
            geometryCurve is Line ? new DetailLine(doc, geometryCurve, view) : geometryCurve is Arc ? (DetailCurve)new DetailArc(doc, geometryCurve, view) : new DetailCurve(doc, geometryCurve, view);
        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView) => new ReferencePlane(doc, bubbleEnd, freeEnd, cutVec);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, DB.Structure.StructuralType structuralType) =>
            new FamilyInstance(doc, symbol, Transform.CreateTranslation(location), null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, DB.Structure.StructuralType structuralType) =>
            new FamilyInstance(doc, symbol, Transform.CreateTranslation(location), host);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, DB.Structure.StructuralType structuralType)
        {
            var x = referenceDirection.Normalize();
            var t = Transform.Identity;
            t.Origin = location; t.BasisX = x; t.BasisY = XYZ.BasisZ.CrossProduct(x); t.BasisZ = XYZ.BasisZ;
            return new FamilyInstance(doc, symbol, t, host);
        }
        public Group NewGroup(ICollection<ElementId> elementIds) => new Group(doc, elementIds);
    }

    public partial class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(DB.Document d) : base(d) { }
        public Extrusion NewExtrusion(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, double end) => new Extrusion(doc, isSolid, profile, sketchPlane, end);
        public Revolution NewRevolution(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, Line axis, double startAngle, double endAngle) =>
            new Revolution(doc, isSolid, profile, sketchPlane, axis, startAngle, endAngle);
    }

    public partial class Document : ItemFactoryBase
    {
        internal Document(DB.Document d) : base(d) { }
    }

    public partial class Application
    {
        public CombinableElementArray NewCombinableElementArray() => new CombinableElementArray();
        public CurveArray NewCurveArray() => new CurveArray();
        public CurveArrArray NewCurveArrArray() => new CurveArrArray();
        public CategorySet NewCategorySet() => new CategorySet();
        public ElementSet NewElementSet() => new ElementSet();
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}

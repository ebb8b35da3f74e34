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
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, BubbleEnd);
        public Reference GetReference() => new Reference(this);
    }

    public partial class SketchPlane : Element
    {
        private readonly Plane plane;
        internal SketchPlane(Document d, Plane p) : base(d) { plane = p; }
        public Plane GetPlane() => plane;
        public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document, plane);
    }

    public partial class Sketch : Element
    {
        internal Sketch(Document d, CurveArrArray profile, SketchPlane plane) : base(d) { Profile = profile; SketchPlane = plane; }
        public CurveArrArray Profile { get; private set; }
        public SketchPlane SketchPlane { get; private set; }
        internal static CurveArrArray Moved(CurveArrArray a, Transform t)
        {
            var r = new CurveArrArray();
            foreach (CurveArray loop in a) { var l = new CurveArray(); foreach (Curve c in loop) l.Append(c.CreateTransformed(t)); r.Append(l); }
            return r;
        }
        internal override bool MoveBy(Transform t)
        {
            Profile = Moved(Profile, t);
            var p = SketchPlane?.GetPlane();
            if (p != null) SketchPlane = new SketchPlane(null, Plane.CreateByNormalAndOrigin(t.OfVector(p.Normal), t.OfPoint(p.Origin)));
            return true;
        }
    }

    public partial class CurveElement : Element
    {
        internal CurveElement(Document d, Curve c, SketchPlane p) : base(d) { GeometryCurve = c; SketchPlane = p; }
        public Curve GeometryCurve { get; set; }
        internal override bool MoveBy(Transform t) { GeometryCurve = GeometryCurve.CreateTransformed(t); return true; }
        public SketchPlane SketchPlane { get; set; }
    }
    public partial class ModelCurve : CurveElement { internal ModelCurve(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }
    public partial class ModelLine : ModelCurve { internal ModelLine(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }
    public partial class ModelArc : ModelCurve { internal ModelArc(Document d, Curve c, SketchPlane p) : base(d, c, p) { } }

    public partial class CombinableElement : Element
    {
        internal Solid solid;
        internal CombinableElement(Document d) : base(d) { }
        internal override Solid GetSolid() => solid ?? (solid = BuildSolid());
        internal virtual Solid BuildSolid() => null;
        internal override void Invalidate() { base.Invalidate(); solid = null; }
        public GeomCombination Combination => doc?.AllElements.OfType<GeomCombination>().FirstOrDefault(g => g.members.Contains(this));
        /// <summary>A combined element's shape is reported by its combination.</summary>
        public override GeometryElement get_Geometry(Options options) => Combination != null ? null : base.get_Geometry(options);
    }

    public partial class GenericForm : CombinableElement
    {
        private bool isSolid;
        internal GenericForm(Document d, bool solid) : base(d)
        {
            isSolid = solid;
            Category = Category.Get(BuiltInCategory.OST_GenericModel);
            AddParameter(BuiltInParameter.ELEMENT_IS_CUTTING, "Solid/Void", StorageType.Integer, solid ? 0 : 1, false, SpecTypeId.Boolean.YesNo);
            AddParameter(BuiltInParameter.MATERIAL_ID_PARAM, "Material", StorageType.ElementId, ElementId.InvalidElementId);
            AddParameter(BuiltInParameter.IS_VISIBLE_PARAM, "Visible", StorageType.Integer, 1, false, SpecTypeId.Boolean.YesNo);
        }
        public bool IsSolid { get => isSolid; set { doc?.CheckModifiable(); isSolid = value; get_Parameter(BuiltInParameter.ELEMENT_IS_CUTTING).value = value ? 0 : 1; } }
        public FamilyElementVisibility GetVisibility() => visibility ?? new FamilyElementVisibility(FamilyElementVisibilityType.Model);
        public void SetVisibility(FamilyElementVisibility v) { doc?.CheckModifiable(); visibility = v; }
        private FamilyElementVisibility visibility;
        internal IEnumerable<Element> owned = Enumerable.Empty<Element>();
        internal override IEnumerable<Element> Dependents() => owned;
        internal override bool MoveBy(Transform t)
        {
            foreach (var s in owned.OfType<Sketch>()) s.MoveBy(t);
            foreach (var c in owned.OfType<CurveElement>()) c.MoveBy(t);
            if (this is Sweep w)
            {
                for (int i = 0; i < w.Path3d.Size; i++) w.Path3d[i] = w.Path3d[i].CreateTransformed(t);
                if (w.ProfileSketch is CurveLoopsProfile cp) cp.Profile = Sketch.Moved(cp.Profile, t);
            }
            Invalidate();
            return true;
        }
    }

    public partial class Extrusion : GenericForm
    {
        internal Extrusion(Document d, bool solid, CurveArrArray profile, SketchPlane plane, double end) : base(d, solid)
        {
            Sketch = new Sketch(d, profile, plane); EndOffset = end;
            owned = new Element[] { Sketch };
        }
        public Sketch Sketch { get; }
        public double EndOffset { get => end; set { doc?.CheckModifiable(); end = value; Invalidate(); } }
        private double start, end;
        internal override Solid BuildSolid() => Solid.CreateExtrusion(Sketch.Profile, Sketch.SketchPlane.GetPlane().Normal, start, end).Bind(Id);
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
        /// <summary>
        /// The angle setters here skip the modifiable-document check and leave the cached solid in
        /// place. Revit rejects changes made outside a transaction and regenerates the form's
        /// geometry after a change.
        /// </summary>
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        internal override Solid BuildSolid()
        {
            var axis = Axis.GeometryCurve;
            var o = axis.GetEndPoint(0);
            return Solid.CreateRevolution(Sketch.Profile, o, axis.GetEndPoint(1) - o, StartAngle, EndAngle).Bind(Id);
        }
    }

    public enum ProfilePlaneLocation { Start }
    public abstract partial class SweepProfile { }
    public partial class CurveLoopsProfile : SweepProfile
    {
        internal CurveLoopsProfile(CurveArrArray profile) { Profile = profile; }
        public CurveArrArray Profile { get; set; }
    }

    /// <summary>The profile (in model coordinates, across the path's start) is carried along each path segment; arcs are walked as chords.</summary>
    public partial class Sweep : GenericForm
    {
        internal Sweep(Document d, bool solid, CurveArray path, SketchPlane pathPlane, SweepProfile profile, int index, ProfilePlaneLocation location) : base(d, solid)
        {
            Path3d = path; PathSketch = new Sketch(d, new CurveArrArray(), pathPlane); ProfileSketch = profile;
            ProfileLocationCurveIndex = index; ProfilePlaneLocation = location;
            owned = new Element[] { PathSketch };
        }
        internal CurveArray Path3d { get; }
        public Sketch PathSketch { get; }
        public SweepProfile ProfileSketch { get; }
        public int ProfileLocationCurveIndex { get; }
        public ProfilePlaneLocation ProfilePlaneLocation { get; }
        internal override Solid BuildSolid()
        {
            var profile = (ProfileSketch as CurveLoopsProfile)?.Profile;
            var pts = new List<XYZ>();
            foreach (Curve c in Path3d) { var ps = c.Tessellate(); pts.AddRange(pts.Count == 0 ? ps : ps.Skip(1)); }
            if (profile == null || pts.Count < 2) return null;
            XYZ p0 = pts[0], d0 = (pts[1] - p0).Normalize();
            var parts = new List<Solid>();
            for (int i = 1; i < pts.Count; i++)
            {
                XYZ a = pts[i - 1], dir = pts[i] - a, di = dir.Normalize();
                var axis = d0.CrossProduct(di);
                var t = axis.IsZeroLength() ? Transform.CreateTranslation(a - p0)
                    : Transform.CreateTranslation(a - p0).Multiply(Transform.CreateRotationAtPoint(axis.Normalize(), d0.AngleTo(di), p0));
                var moved = new CurveArrArray();
                foreach (CurveArray loop in profile) { var l = new CurveArray(); foreach (Curve c in loop) l.Append(c.CreateTransformed(t)); moved.Append(l); }
                parts.Add(Solid.CreateExtrusion(moved, di, 0.0, dir.GetLength()));
            }
            return new Solid(parts.SelectMany(s => s.Faces), parts.Sum(s => s.Volume)).Bind(Id);
        }
    }

    /// <summary>Moves and turns the elements that have a placement: family instances, imports and sketched forms.</summary>
    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) => Apply(document, elementToMove, Transform.CreateTranslation(translation));
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
            Apply(document, elementToRotate, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
        private static void Apply(Document document, ElementId id, Transform t)
        {
            document.CheckModifiable();
            var e = document.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
            if (!e.MoveBy(t)) throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be moved.");
        }
    }

    public partial class CombinableElementArray : IEnumerable
    {
        private readonly List<CombinableElement> list = new List<CombinableElement>();
        public int Size => list.Count;
        public void Append(CombinableElement e) => list.Add(e);
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public partial class GeomCombination : CombinableElement
    {
        internal readonly List<CombinableElement> members;
        internal GeomCombination(Document d, List<CombinableElement> m) : base(d) { members = m; Category = Category.Get(BuiltInCategory.OST_GenericModel); }
        public CombinableElementArray AllMembers { get { var a = new CombinableElementArray(); foreach (var m in members) a.Append(m); return a; } }
        internal override IEnumerable<Element> Dependents() => members.ToList();
        /// <summary>Plain: the faces of the solid members (voids are not cut out of them).</summary>
        internal override Solid BuildSolid()
        {
            var parts = members.Where(m => !(m is GenericForm f && !f.IsSolid)).Select(m => m.GetSolid()).Where(s => s != null).Select(SolidUtils.Clone).ToList();
            return parts.Count == 0 ? null : new Solid(parts.SelectMany(s => s.Faces), parts.Sum(s => s.Volume)).Bind(Id);
        }
    }

    public partial class Group : Element
    {
        internal readonly List<ElementId> members;
        internal override IEnumerable<Element> Dependents() => members.Select(i => doc.GetElement(i)).Where(e => e != null).ToList();
    }

    public partial class View : Element
    {
        internal View(Document d) : base(d) { }
        public bool IsTemplate { get; internal set; }
    }

    public partial class View3D : View
    {
        internal View3D(Document d) : base(d) { }
    }

    public partial class ImageType : ElementType { private ImageType(Document d) : base(d) { } }

    /// <summary>
    /// This stub has only two placements. Revit's ImportPlacement also includes shared and site
    /// placement.
    /// </summary>
    public enum ImportPlacement { Centered, Origin }
    public partial class BaseImportOptions { public ImportPlacement Placement { get; set; } = ImportPlacement.Centered; }
    public partial class DWGImportOptions : BaseImportOptions { }
    public partial class SATImportOptions : BaseImportOptions { }

    public partial class ImportInstance : Element
    {
        internal ImportInstance(Document d, string file, ImportPlacement placement) : base(d) { Name = Path.GetFileName(file); FilePath = file; Placement = placement; }
        internal string FilePath { get; }
        internal ImportPlacement Placement { get; }
        private Transform transform = Transform.Identity;
        internal override bool MoveBy(Transform t) { transform = t.Multiply(transform); return true; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class ItemFactoryBase
    {
        internal readonly DB.Document doc;
        internal ItemFactoryBase(DB.Document d) { doc = d; }
        /// <summary>
        /// This stub does not check that the curve lies in the sketch plane. Revit's NewModelCurve
        /// throws an ArgumentException for a curve outside the plane.
        /// </summary>
        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane) =>
            curve is Line ? new ModelLine(doc, curve, sketchPlane) : curve is Arc ? (ModelCurve)new ModelArc(doc, curve, sketchPlane) : new ModelCurve(doc, curve, sketchPlane);
        /// <summary>
        /// The view argument is ignored here. In Revit it names the view the new reference plane is
        /// created in.
        /// </summary>
        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView) => new ReferencePlane(doc, bubbleEnd, freeEnd, cutVec);
        /// <summary>
        /// The structural type argument is ignored, and the instance is placed by translation only
        /// with no host. In Revit, the structural type decides whether the instance is created as a
        /// beam, column, brace or other structural member.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, DB.Structure.StructuralType structuralType) =>
            new FamilyInstance(doc, symbol, Transform.CreateTranslation(location), null);
        /// <summary>
        /// The structural type is ignored here as well. The instance's X axis is the normalized
        /// reference direction, its Z axis is the model Z axis, and its Y axis is their cross
        /// product. The host is only stored.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, DB.Structure.StructuralType structuralType)
        {
            var x = referenceDirection.Normalize();
            var t = Transform.Identity;
            t.Origin = location; t.BasisX = x; t.BasisY = XYZ.BasisZ.CrossProduct(x); t.BasisZ = XYZ.BasisZ;
            return new FamilyInstance(doc, symbol, t, host);
        }
    }

    public partial class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(DB.Document d) : base(d) { }
        public Extrusion NewExtrusion(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, double end) => new Extrusion(doc, isSolid, profile, sketchPlane, end);
        public Sweep NewSweep(bool isSolid, CurveArray path, SketchPlane pathPlane, SweepProfile profile, int profileLocationCurveIndex, ProfilePlaneLocation profilePlaneLocation) =>
            new Sweep(doc, isSolid, path, pathPlane, profile, profileLocationCurveIndex, profilePlaneLocation);
    }

    public partial class Document : ItemFactoryBase
    {
        internal Document(DB.Document d) : base(d) { }
    }

    public partial class Application
    {
        public CombinableElementArray NewCombinableElementArray() => new CombinableElementArray();
        public CurveLoopsProfile NewCurveLoopsProfile(CurveArrArray curves) => new CurveLoopsProfile(curves);
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// This stub has only one member. Revit's StructuralType also has beam, brace, column, footing
    /// and unknown-framing members.
    /// </summary>
    public enum StructuralType { NonStructural }
}

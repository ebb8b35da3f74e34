// Stands in for Revit's API (RevitAPI.dll): FilteredElementCollector, element filters and filter rules, and
// ReferenceIntersector (a ray cast at the faces of the elements' solids), written from the add-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class ElementFilter
    {
        internal abstract bool Passes(Element e);
        public bool Inverted { get; protected set; }
        public bool PassesFilter(Element e) => Passes(e) != Inverted;
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId category;
        internal override bool Passes(Element e) => e.Category != null && e.Category.Id == category;
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type t) : this(t, false) { }
        public ElementClassFilter(Type t, bool inverted) { type = t; Inverted = inverted; }
        internal override bool Passes(Element e) => type.IsInstanceOfType(e);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        internal override bool Passes(Element e) => e is ElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        internal override bool Passes(Element e) => filters.Any(f => f.PassesFilter(e));
    }

    public partial class ParameterValueProvider
    {
    }

    public abstract partial class FilterRule { }

    public partial class FilterStringRule : FilterRule
    {
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document doc;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();
        public FilteredElementCollector(Document document) { doc = document; }
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));
        public FilteredElementCollector WherePasses(ElementFilter filter) { filters.Add(filter); return this; }
        private IEnumerable<Element> Items => doc.AllElements.Where(e => filters.All(f => f.PassesFilter(e))).OrderBy(e => e.Id.Value).ToList();
        public IEnumerator<Element> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum FindReferenceTarget { Element, Face }

    public partial class ReferenceWithContext
    {
        private readonly Reference reference;
        internal ReferenceWithContext(Reference r, double proximity) { reference = r; Proximity = proximity; }
        public double Proximity { get; }
        public Reference GetReference() => reference;
    }

    public partial class ReferenceIntersector
    {
        private readonly Func<Element, bool> accept;
        public ReferenceIntersector(View3D view) : this(e => true, FindReferenceTarget.Face, view) { }
        private ReferenceIntersector(Func<Element, bool> accept, FindReferenceTarget target, View3D view)
        {
            this.accept = accept; TargetType = target; ViewId = view?.Id ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("view");
            document = view.Document;
        }
        private readonly Document document;
        public FindReferenceTarget TargetType { get; set; }
        public ElementId ViewId { get; set; }

        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var dir = direction.Normalize();
            var hits = new List<ReferenceWithContext>();
            foreach (var e in document.AllElements.ToList())
            {
                if (!accept(e) || (e is CombinableElement c && c.Combination != null) || (e is GenericForm g && !g.IsSolid)) continue;
                var geometry = e.get_Geometry(new Options { ComputeReferences = true });
                if (geometry == null) continue;
                foreach (var solid in geometry.OfType<Solid>())
                    foreach (Face f in solid.Faces)
                    {
                        if (!f.IntersectRay(origin, dir, out double t)) continue;
                        var p = origin + dir.Multiply(Math.Max(t, 0.0));
                        var proj = f.Project(p);
                        Reference r = TargetType == FindReferenceTarget.Element ? new Reference(e) : new Reference(e.Id, f);
                        r.GlobalPoint = p; r.UVPoint = proj?.UVPoint;
                        hits.Add(new ReferenceWithContext(r, Math.Max(t, 0.0)));
                    }
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }
        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();
    }
}

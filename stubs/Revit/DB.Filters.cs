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
        public bool PassesFilter(Document document, ElementId id) => PassesFilter(document.GetElement(id));
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId category;
        public ElementCategoryFilter(BuiltInCategory c) : this(new ElementId(c), false) { }
        public ElementCategoryFilter(BuiltInCategory c, bool inverted) : this(new ElementId(c), inverted) { }
        public ElementCategoryFilter(ElementId c) : this(c, false) { }
        public ElementCategoryFilter(ElementId c, bool inverted) { category = c; Inverted = inverted; }
        public ElementId CategoryId => category;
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
        public ElementIsElementTypeFilter() : this(false) { }
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        internal override bool Passes(Element e) => e is ElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        public LogicalOrFilter(ElementFilter a, ElementFilter b) { filters = new List<ElementFilter> { a, b }; }
        public LogicalOrFilter(IList<ElementFilter> f) { filters = f.ToList(); }
        public IList<ElementFilter> GetFilters() => filters.ToList();
        internal override bool Passes(Element e) => filters.Any(f => f.PassesFilter(e));
    }

    public partial class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }
        public ElementId Parameter { get; set; }
        internal Parameter Find(Element e) => e.parameters.FirstOrDefault(p => p.Id == Parameter);
    }

    public abstract partial class FilterRule { internal abstract bool Passes(Element e); }

    public abstract partial class FilterStringRuleEvaluator { internal abstract bool Evaluate(string value, string rule, bool caseSensitive); }
    public partial class FilterStringEquals : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string v, string r, bool cs) => string.Equals(v, r, cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class FilterStringRule : FilterRule
    {
        private readonly ParameterValueProvider provider;
        private readonly FilterStringRuleEvaluator evaluator;
        private readonly bool caseSensitive;
        public FilterStringRule(ParameterValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString) : this(valueProvider, evaluator, ruleString, true) { }
        public FilterStringRule(ParameterValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        { provider = valueProvider; this.evaluator = evaluator; RuleString = ruleString; this.caseSensitive = caseSensitive; }
        public string RuleString { get; }
        internal override bool Passes(Element e)
        {
            var p = provider.Find(e);
            if (p == null) return false;
            return evaluator.Evaluate(p.StorageType == StorageType.String ? p.AsString() ?? string.Empty : p.AsValueString() ?? string.Empty, RuleString, caseSensitive);
        }
    }

    public partial class ElementParameterFilter : ElementFilter
    {
        private readonly List<FilterRule> rules;
        public ElementParameterFilter(FilterRule rule) : this(rule, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) { rules = new List<FilterRule> { rule }; Inverted = inverted; }
        public ElementParameterFilter(IList<FilterRule> r) { rules = r.ToList(); }
        internal override bool Passes(Element e) => rules.All(r => r.Passes(e));
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document doc;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();
        public FilteredElementCollector(Document document) { doc = document; }
        public FilteredElementCollector(Document document, ElementId viewId) { doc = document; }
        public FilteredElementCollector(Document document, ICollection<ElementId> ids) { doc = document; var set = new HashSet<ElementId>(ids); filters.Add(new Where(e => set.Contains(e.Id))); }
        private sealed class Where : ElementFilter { private readonly Func<Element, bool> f; public Where(Func<Element, bool> f) { this.f = f; } internal override bool Passes(Element e) => f(e); }
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementIsElementTypeFilter());
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));
        public FilteredElementCollector WherePasses(ElementFilter filter) { filters.Add(filter); return this; }
        private IEnumerable<Element> Items => doc.AllElements.Where(e => filters.All(f => f.PassesFilter(e))).OrderBy(e => e.Id.Value).ToList();
        public IList<Element> ToElements() => Items.ToList();
        public ICollection<ElementId> ToElementIds() => Items.Select(e => e.Id).ToList();
        public Element FirstElement() => Items.FirstOrDefault();
        public ElementId FirstElementId() => Items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Items.Count();
        public IEnumerator<Element> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum FindReferenceTarget { Element, Mesh, Edge, Curve, Face, All }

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
        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget target, View3D view) : this(filter.PassesFilter, target, view) { }
        public ReferenceIntersector(ElementId targetElementId, FindReferenceTarget target, View3D view) : this(e => e.Id == targetElementId, target, view) { }
        public ReferenceIntersector(ICollection<ElementId> ids, FindReferenceTarget target, View3D view) : this(e => ids.Contains(e.Id), target, view) { }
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

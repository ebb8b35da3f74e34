// Stands in for Revit's API (RevitAPIUI.dll): Autodesk.Revit.UI.Selection, written from the add-in's calls.
// There is no mouse here: a pick takes the elements of the current selection (set by the host or the add-in
// with SetElementIds) that the filter allows; with none, the pick is cancelled as when the user presses Esc.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public partial interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        private readonly UIDocument owner;
        private List<ElementId> ids = new List<ElementId>();
        internal Selection(UIDocument d) { owner = d; }
        public ICollection<ElementId> GetElementIds() => ids.Where(i => owner.Document.GetElement(i) != null).ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => ids = elementIds.ToList();

        private IEnumerable<Reference> Candidates(ObjectType type, ISelectionFilter filter) =>
            GetElementIds().Select(owner.Document.GetElement)
                .Where(e => filter == null || filter.AllowElement(e))
                .Select(e => new Reference(e))
                .Where(r => type == ObjectType.Element || filter == null || filter.AllowReference(r, XYZ.Zero));

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            System.Console.WriteLine("[Revit] pick: " + (statusPrompt ?? objectType.ToString()));
            return Candidates(objectType, selectionFilter).FirstOrDefault()
                ?? throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
        }
    }
}

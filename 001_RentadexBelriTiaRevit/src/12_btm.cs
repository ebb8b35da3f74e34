using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public class SelectionComponentQueryCallbackProxy : SelectionQueryCallbackProxy, global::Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		/// <summary>
		/// Only elements whose runtime type is exactly FamilyInstance pass; a subclass of
		/// FamilyInstance is refused, because the test compares types rather than using "is".
		/// </summary>
		public virtual bool AllowElement(global::Autodesk.Revit.DB.Element element)
		{
			return element.GetType() == typeof(global::Autodesk.Revit.DB.FamilyInstance);
		}

		/// <summary>
		/// Always returns false, so picking by reference such as faces, edges or points is never
		/// allowed through this filter.
		/// </summary>
		public virtual bool AllowReference(global::Autodesk.Revit.DB.Reference reference, global::Autodesk.Revit.DB.XYZ position)
		{
			return false;
		}
	}

	public class SelectionModelQueryCallbackProxy : SelectionQueryCallbackProxy, global::Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		/// <summary>
		/// This matches the component filter: the runtime type must be exactly FamilyInstance.
		/// </summary>
		public virtual bool AllowElement(global::Autodesk.Revit.DB.Element element)
		{
			return element.GetType() == typeof(global::Autodesk.Revit.DB.FamilyInstance);
		}

		public virtual bool AllowReference(global::Autodesk.Revit.DB.Reference reference, global::Autodesk.Revit.DB.XYZ position)
		{
			return false;
		}
	}
}

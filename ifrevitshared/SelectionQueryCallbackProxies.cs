using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public class SelectionComponentQueryCallbackProxy : SelectionQueryCallbackProxy, global::Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public SelectionComponentQueryCallbackProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		/// <summary>
		/// Picks a component through this filter and answers its element id, null on cancel or error.
		/// </summary>
		public override string Execute(global::System.IntPtr queryPtr, global::System.IntPtr userDataPtr)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string, global::System.IntPtr, global::System.IntPtr>(this, "Execute", queryPtr, userDataPtr), () => Pick(queryPtr, this).Id.ToString());
		}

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
		public SelectionModelQueryCallbackProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		/// <summary>
		/// Picks a component through this filter and answers the name of its family (the model
		/// definition), null on cancel or error.
		/// </summary>
		public override string Execute(global::System.IntPtr queryPtr, global::System.IntPtr userDataPtr)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string, global::System.IntPtr, global::System.IntPtr>(this, "Execute", queryPtr, userDataPtr), () => ((global::Autodesk.Revit.DB.FamilyInstance)Pick(queryPtr, this)).Symbol.Family.Name);
		}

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

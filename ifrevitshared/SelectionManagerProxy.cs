using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using System.Windows.Forms;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Holds a single shared instance, the one created last; Instance returns null until one is
	/// created.
	/// </summary>
	public class SelectionManagerProxy : ContextObject
	{
		public SelectionManagerProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
		{
			scriptingRoot = _scriptingRoot;
			instance = this;
		}

		/// <summary>
		/// The family instances selected in the active document, each with its type as context.
		/// </summary>
		public System.Collections.Generic.IList<SelectionProxy> GetSelection()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<System.Collections.Generic.IList<SelectionProxy>>(this, "GetSelection"), () =>
			{
				System.Collections.Generic.List<SelectionProxy> list = new System.Collections.Generic.List<SelectionProxy>();
				UIDocument uiDocument = Helper.RevitUIApplication.ActiveUIDocument;
				foreach (Autodesk.Revit.DB.ElementId id in uiDocument.Selection.GetElementIds())
				{
					Autodesk.Revit.DB.FamilyInstance familyInstance = uiDocument.Document.GetElement(id) as Autodesk.Revit.DB.FamilyInstance;
					if (familyInstance == null) continue;
					list.Add(new SelectionProxy(scriptingRoot, new FamilySymbolProxy(scriptingRoot, uiDocument.Document, familyInstance.Symbol), new FamilyInstanceProxy(scriptingRoot, uiDocument.Document, familyInstance)));
				}
				return list;
			});
		}

		public static SelectionManagerProxy Instance()
		{
			return instance;
		}

		private static SelectionManagerProxy instance;
		private ScriptingRootProxy scriptingRoot;
	}
}

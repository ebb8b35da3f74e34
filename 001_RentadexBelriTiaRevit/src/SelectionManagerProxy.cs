using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using System.Windows.Forms;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Holds a single shared instance, but nothing in this class ever assigns it, so Instance
	/// returns null until another part of the class sets it.
	/// </summary>
	public class SelectionManagerProxy : ContextObject
	{
		public static SelectionManagerProxy Instance()
		{
			return instance;
		}

		private static SelectionManagerProxy instance;
		private ScriptingRootProxy scriptingRoot;
	}
}

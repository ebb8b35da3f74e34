using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Scripting view of a placed family instance within its document.
	/// </summary>
	public class FamilyInstanceProxy : ContextObject
    {
        private ScriptingRootProxy scriptingRoot;
        private Autodesk.Revit.DB.Document document;
        private Autodesk.Revit.DB.FamilyInstance familyInstance;

        public Autodesk.Revit.DB.Document RevitDocument
		{
			get
			{
				return document;
			}
		}

        public Autodesk.Revit.DB.FamilyInstance RevitFamilyInstance
		{
			get
			{
				return familyInstance;
			}
		}
	}
}

using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// The family that owns the document being edited, as opposed to a family loaded into it.
	/// </summary>
	public class OwnerFamilyProxy : FamilyProxy
    {
        public OwnerFamilyProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document, _family)
		{
		}
	}
}

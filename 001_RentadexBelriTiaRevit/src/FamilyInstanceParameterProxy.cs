using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Exposes a single parameter of a placed family instance.
	/// </summary>
	public class FamilyInstanceParameterProxy : AttributeProxy
	{
        private Autodesk.Revit.DB.FamilyInstance familyInstance;
        private Autodesk.Revit.DB.Parameter parameter;

		public FamilyInstanceParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyInstance _familyInstance, Autodesk.Revit.DB.Parameter _parameter) : base(_scriptingRoot, _document)
		{
            familyInstance = _familyInstance;
            parameter = _parameter;
		}
	}
}

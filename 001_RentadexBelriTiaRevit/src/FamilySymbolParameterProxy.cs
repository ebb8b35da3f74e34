using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Exposes a single parameter of a family type (symbol).
	/// </summary>
	public class FamilySymbolParameterProxy : AttributeProxy
	{
        private Autodesk.Revit.DB.FamilySymbol familySymbol;
        private Autodesk.Revit.DB.Parameter parameter;

		public FamilySymbolParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilySymbol _familySymbol, Autodesk.Revit.DB.Parameter _parameter) : base(_scriptingRoot, _document)
		{
			familySymbol = _familySymbol;
			parameter = _parameter;
		}
	}
}

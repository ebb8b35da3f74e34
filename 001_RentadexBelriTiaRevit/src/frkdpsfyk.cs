using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Exposes one family parameter's value for one family type.
	/// </summary>
	public class FamilyTypeParameterProxy : AttributeProxy
	{
        private Autodesk.Revit.DB.FamilyType familyType;
        private Autodesk.Revit.DB.FamilyParameter familyParameter;

		public FamilyTypeParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyType _familyType, Autodesk.Revit.DB.FamilyParameter _familyParameter) : base(_scriptingRoot, _document)
		{
            familyParameter = _familyParameter;
            familyType = _familyType;
		}
	}

	/// <summary>
	/// Base for sub-attributes that are derived from a single family parameter.
	/// </summary>
	public abstract class FamilyTypeSubParameterProxy : AttributeProxy
	{
        protected Autodesk.Revit.DB.FamilyParameter familyParameter;

        public FamilyTypeSubParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyParameter _familyParameter) : base(_scriptingRoot, _document)
		{
            familyParameter = _familyParameter;
        }
    }
}

/*
 * Abstract attribute base that holds only a Revit parameter; subclasses supply all attribute
 * behaviour.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class SubParameterProxy : AttributeProxy
    { 
        protected Autodesk.Revit.DB.Parameter parameter;

        public SubParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Parameter _parameter) : base(_scriptingRoot, _document)
        {
            parameter = _parameter;
        }
    }
}

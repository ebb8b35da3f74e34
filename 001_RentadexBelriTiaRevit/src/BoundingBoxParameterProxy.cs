using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Base for attributes identified only by a name string.
	/// </summary>
	public abstract class BoundingBoxParameterProxy : AttributeProxy
	{
        protected string name;

		public BoundingBoxParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, string _name) : base(_scriptingRoot, _document)
        {
            this.name = _name;
        }
	}
}

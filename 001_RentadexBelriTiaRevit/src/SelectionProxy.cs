using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Scripting selection, holding a representation context and the object selected within it.
    /// </summary>
    public class SelectionProxy : ContextObject
    {
        private ModelRepresentationProxy context;
        private ContextObject @object;

        public SelectionProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
        {
        }
    }
}

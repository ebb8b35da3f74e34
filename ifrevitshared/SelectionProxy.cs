/*
 * Pairs a representation with one object inside it. The single-argument constructor leaves both
 * null. Neither can be changed after construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    public class SelectionProxy : ContextObject
    {
        private ModelRepresentationProxy context;
        private ContextObject @object;

        public SelectionProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
        {
        }

        public SelectionProxy(ScriptingRootProxy _scriptingRoot, ModelRepresentationProxy _context, ContextObject _object) : this(_scriptingRoot)
        {
            context = _context;
            @object = _object;
        }

        public ModelRepresentationProxy GetContext()
        {
            return context;
        }

        public ContextObject GetObject()
        {
            return @object;
        }
    }
}

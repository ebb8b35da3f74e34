/*
 * Abstract attribute base that adds nothing to AttributeProxy; its constructor only passes the
 * scripting root and document on.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    public abstract class DocumentPropertyAttributeProxy : AttributeProxy
    {
        public DocumentPropertyAttributeProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document) : base(_scriptingRoot, _document)
		{
        }
    }
}

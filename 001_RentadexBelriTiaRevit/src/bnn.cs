using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Base for window proxies that tie a document and view to the scripting layer.
	/// </summary>
	public abstract class DocumentWindowProxy : WindowProxy
	{
        protected UIDocument uiDocument;
        protected UIView uiView;
        protected View view;

		/// <summary>
		/// Exposes the UI document handed to the constructor, not a copy.
		/// </summary>
		public UIDocument Document
		{
			get
			{
				return this.uiDocument;
			}
		}
        /// <summary>
        /// Subclasses decide which document proxy represents this window.
        /// </summary>
        public abstract DocumentProxy GetDocument();

        public abstract ModelRepresentationProxy GetActiveRepresentation();
    }

	/// <summary>
	/// Window proxy for a project document.
	/// </summary>
	public class ProjectDocumentWindow : DocumentWindowProxy
    {
        public ProjectDocumentWindow(ScriptingRootProxy _scriptingRoot, UIDocument _uiDocument, UIView _uiView, View _view)
        : base(_scriptingRoot, _uiDocument, _uiView, _view)
        {
        }
    }

    /// <summary>
    /// Window proxy for a family editor document.
    /// </summary>
    public class FamilyDocumentWindow : DocumentWindowProxy
    {
        public FamilyDocumentWindow(ScriptingRootProxy _scriptingRoot, UIDocument _uiDocument, UIView _uiView, View _view)
        : base(_scriptingRoot, _uiDocument, _uiView, _view)
        {
        }
    }
}

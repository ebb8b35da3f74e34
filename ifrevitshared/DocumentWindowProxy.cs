/*
 * Proxies for a document window, each bound to a UI document and one of its views. The base class
 * closes and raises the view and reports its position and size from the view's window rectangle.
 * The project and family subclasses differ only in which representation counts as active: the type
 * of the first selected instance, or the family's current type. Each member hands ProxyUtils.Run a
 * call through Helper.Invoke, made by method name, plus a direct body. Where a fourth argument is
 * given, it is the result returned on error.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class DocumentWindowProxy : WindowProxy
	{
        /// <summary>
        /// Set once by the constructor and never replaced, so a proxy always refers to the same
        /// view.
        /// </summary>
        protected UIDocument uiDocument;
        protected UIView uiView;
        protected View view;

        public DocumentWindowProxy(ScriptingRootProxy _scriptingRoot, UIDocument _uiDocument, UIView _uiView, View _view) : base(_scriptingRoot)
        {
            uiDocument = _uiDocument;
            uiView = _uiView;
            view = _view;
        }

		public UIDocument Document
		{
			get
			{
				return this.uiDocument;
			}
		}
        public abstract DocumentProxy GetDocument();

        public abstract ModelRepresentationProxy GetActiveRepresentation();

        /// <summary>
        /// Closes the view's window; returns 0, or -1 on error (stored in Helper.Error).
        /// </summary>
        public override int Close()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "Close"), () => { uiView.Close(); return 0; }, -1);
        }

        /// <summary>
        /// Makes the view the active one; returns 0, or -1 on error.
        /// </summary>
        public override int Raise()
        {
            // Making the stored view the active view brings its window to the front.
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "Raise"), () => { uiDocument.ActiveView = view; return 0; }, -1);
        }

        public override int GetX()
        {
            // A new window rectangle is read on each call, so values follow any move or resize.
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetX"), () => uiView.GetWindowRectangle().Left);
        }

        public override int GetY()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetY"), () => uiView.GetWindowRectangle().Top);
        }

        public override int GetWidth()
        {
            // For example, Left 100 and Right 900 give a width of 800.
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetWidth"), () => { Rectangle r = uiView.GetWindowRectangle(); return r.Right - r.Left; });
        }

        public override int GetHeight()
        {
            // For example, Top 50 and Bottom 650 give a height of 600, since Y grows downward.
            return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetHeight"), () => { Rectangle r = uiView.GetWindowRectangle(); return r.Bottom - r.Top; });
        }
    }

	public class ProjectDocumentWindow : DocumentWindowProxy
    {
        public ProjectDocumentWindow(ScriptingRootProxy _scriptingRoot, UIDocument _uiDocument, UIView _uiView, View _view)
        : base(_scriptingRoot, _uiDocument, _uiView, _view)
        {
        }

        public override DocumentProxy GetDocument()
        {
            // Each call builds a new document proxy.
            return ProxyUtils.Run(this, () => Helper.Invoke<DocumentProxy>(this, "GetDocument"), () => new RevitDocumentProxy(scriptingRoot, uiDocument.Document));
        }

        /// <summary>
        /// The type of the first selected family instance, null when none is selected.
        /// </summary>
        public override ModelRepresentationProxy GetActiveRepresentation()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<ModelRepresentationProxy>(this, "GetActiveRepresentation"), () =>
            {
                // Enumerates the selection in the order GetElementIds gives it. Elements that
                // aren't family instances are skipped.
                foreach (ElementId id in uiDocument.Selection.GetElementIds())
                {
                    FamilyInstance instance = uiDocument.Document.GetElement(id) as FamilyInstance;
                    if (instance != null) return new FamilySymbolProxy(scriptingRoot, uiDocument.Document, instance.Symbol);
                }
                return null;
            });
        }
    }

    public class FamilyDocumentWindow : DocumentWindowProxy
    {
        public FamilyDocumentWindow(ScriptingRootProxy _scriptingRoot, UIDocument _uiDocument, UIView _uiView, View _view)
        : base(_scriptingRoot, _uiDocument, _uiView, _view)
        {
        }

        public override DocumentProxy GetDocument()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<DocumentProxy>(this, "GetDocument"), () => new RevitDocumentProxy(scriptingRoot, uiDocument.Document));
        }

        /// <summary>
        /// The family's current type.
        /// </summary>
        public override ModelRepresentationProxy GetActiveRepresentation()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<ModelRepresentationProxy>(this, "GetActiveRepresentation"), () =>
            {
                FamilyType familyType = uiDocument.Document.FamilyManager.CurrentType;
                // A family document without a current type gives null.
                return familyType == null ? null : new FamilyTypeProxy(scriptingRoot, uiDocument.Document, familyType);
            });
        }
    }
}

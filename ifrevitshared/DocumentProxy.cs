/*
 * Wraps a Revit document as a set of model definitions. Each RevitDocumentProxy member hands
 * ProxyUtils.Run a call through Helper.Invoke, made by method name, together with a direct body
 * that does the work. A family document's own family is its root definition. GetModelDefinitions
 * puts that root first, followed by every other family in the document, and
 * GetModelDefinitionByName searches that list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Collections;

namespace Rentadex.BelriTia.Revit
{
	public abstract class DocumentProxy : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        protected Autodesk.Revit.DB.Document document;

        public DocumentProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
            document = _document;
        }

        public abstract IEnumerable<string> GetAuxiliaryFileNames();

        public Autodesk.Revit.DB.Document RevitDocument
		{
			get
			{
				return document;
			}
		}
		public abstract ModelDefinitionProxy GetRootModelDefinition();

        public abstract ModelDefinitionProxy GetModelDefinitionByName(string name);

        public abstract IEnumerable<ModelDefinitionProxy> GetModelDefinitions();
	}

	/// <summary>
	/// A project or family document: a family document's own family is its root model definition,
	/// the families loaded into either are embedded ones.
	/// </summary>
	public class RevitDocumentProxy : DocumentProxy
	{
        public RevitDocumentProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document) : base(_scriptingRoot, _document)
		{
		}

        /// <summary>
        /// A Revit document keeps no extra files of its own.
        /// </summary>
        public override IEnumerable<string> GetAuxiliaryFileNames()
		{
			return new List<string>();
		}

		public override ModelDefinitionProxy GetRootModelDefinition()
		{
			// A project document has no owning family, so its root is null.
			return ProxyUtils.Run(this, () => Helper.Invoke<ModelDefinitionProxy>(this, "GetRootModelDefinition"), () => document.IsFamilyDocument ? new OwnerFamilyProxy(scriptingRoot, document, document.OwnerFamily) : null);
		}

		public override ModelDefinitionProxy GetModelDefinitionByName(string name)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<ModelDefinitionProxy, string>(this, "GetModelDefinitionByName", name), () =>
			{
				foreach (ModelDefinitionProxy definition in GetModelDefinitions())
				{
					// Returns the first definition whose name matches exactly, with the root
					// checked first.
					if (definition.GetName() == name) return definition;
				}
				return null;
			});
		}

		public override IEnumerable<ModelDefinitionProxy> GetModelDefinitions()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<ModelDefinitionProxy>>(this, "GetModelDefinitions"), () =>
			{
				List<ModelDefinitionProxy> list = new List<ModelDefinitionProxy>();
				ModelDefinitionProxy root = GetRootModelDefinition();
				if (root != null) list.Add(root);
				foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(Family)))
				{
					// The root == null test comes first, so OwnerFamily is read only in family
					// documents. There it keeps the document's own family from also being listed
					// as embedded.
					if (root == null || element.Id != document.OwnerFamily.Id) list.Add(new EmbeddedFamilyProxy(scriptingRoot, document, (Family)element));
				}
				return list;
			});
		}
	}
}

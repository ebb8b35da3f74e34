/*
 * Abstract contract for a model definition and its named representations. In the shown subclasses
 * it is a family, and its representations are the family's types or symbols. It holds the
 * scripting root and Revit document, which subclasses use to build attribute, representation and
 * document proxies, and passes the root's Helper to ContextObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class ModelDefinitionProxy : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        protected Autodesk.Revit.DB.Document document;

        public ModelDefinitionProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
            document = _document;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsValid();

        public abstract string GetName();

        public abstract IList<AttributeProxy> GetAttributes();

        /// <summary>
        /// subKeyVals is ignored by OwnerFamilyProxy, while EmbeddedFamilyProxy always fails with
        /// an InvalidOperationException.
        /// </summary>
        public abstract AttributeProxy AddAttribute(string name, int attributeClass, int attributeType, object value, IDictionary<string, object> subKeyVals);

        public abstract DocumentProxy GetDocument();

        public abstract string GetDefaultRepresentationName();

        /// <summary>
        /// Null when there is none: a family without types, or a family document without a current
        /// type.
        /// </summary>
        public abstract ModelRepresentationProxy GetDefaultRepresentation();

        public abstract ModelRepresentationProxy GetRepresentationByName(string name);

        public abstract IEnumerable<ModelRepresentationProxy> GetRepresentations();
        
        public Autodesk.Revit.DB.Document RevitDocument
		{
			get
			{
				return document;
			}
		}
    }
}

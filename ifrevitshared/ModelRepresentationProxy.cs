/*
 * Abstract contract for one representation of a model definition, such as a family type. It covers
 * the representation's attributes, its owner, the nested instances (features) and placed instances
 * (components) it has, and export to files. It holds the scripting root and Revit document for
 * subclasses and passes the root's Helper to ContextObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class ModelRepresentationProxy : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        protected Autodesk.Revit.DB.Document document;

        public ModelRepresentationProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
            document = _document;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsValid();

        public abstract string GetName();

        public abstract IEnumerable<AttributeProxy> GetAttributes();

        public abstract ModelDefinitionProxy GetOwner();

        /// <summary>
        /// FamilyTypeProxy returns 1, a type in the family editor; its comment gives 2 for a type
        /// loaded into a project.
        /// </summary>
        public abstract int GetRepresentationType();

        public abstract string GetFamilyTableMemberName();

        public abstract FamilyInstanceProxy GetFeatureByName(string name);

        public abstract IEnumerable<FamilyInstanceProxy> GetFeatures();

        public abstract IEnumerable<FamilyInstanceProxy> GetComponents();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool CanExportToFormat(string format);

        /// <summary>
        /// FamilyTypeProxy returns 0 on success and -1 on error.
        /// </summary>
        public abstract int ExportToFile(string fileName, string format, Dictionary<string, string> @params);

        public Autodesk.Revit.DB.Document RevitDocument
		{
			get
			{
				return document;
			}
		}
    }
}

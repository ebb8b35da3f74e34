using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Collections;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Scripting view of an open document, from which its model definitions are reached.
	/// </summary>
	public abstract class DocumentProxy : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        protected Autodesk.Revit.DB.Document document;

        /// <summary>
        /// Lists the extra files that belong to the document.
        /// </summary>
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
}

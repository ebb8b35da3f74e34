/*
 * Wraps a family instance placed in a document. GetAttributes lists an attribute for each of the
 * instance's parameters, followed by six bounding box coordinates in the order of
 * BoundingBoxParameterProxy.Names. The listing hands ProxyUtils.Run a call through Helper.Invoke,
 * made by method name, plus a direct body.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class FamilyInstanceProxy : ContextObject
    {
        private ScriptingRootProxy scriptingRoot;
        private Autodesk.Revit.DB.Document document;
        private Autodesk.Revit.DB.FamilyInstance familyInstance;

        public FamilyInstanceProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyInstance _familyInstance) : base(_scriptingRoot.Helper)
		{
			scriptingRoot = _scriptingRoot;
			document = _document;
			familyInstance = _familyInstance;
		}

		/// <summary>
		/// The instance's parameters, then its bounding box.
		/// </summary>
		public IList<AttributeProxy> GetAttributes()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IList<AttributeProxy>>(this, "GetAttributes"), () =>
			{
				List<AttributeProxy> list = new List<AttributeProxy>();
				foreach (Parameter parameter in familyInstance.Parameters)
				{
					list.Add(new FamilyInstanceParameterProxy(scriptingRoot, document, familyInstance, parameter));
				}
				// All six coordinate attributes are added for every instance, after the
				// parameters, as MinX, MinY, MinZ, MaxX, MaxY and MaxZ.
				foreach (string name in BoundingBoxParameterProxy.Names)
				{
					list.Add(new ElementBoundingBoxParameterProxy(scriptingRoot, document, familyInstance, name));
				}
				return list;
			});
		}

        public Autodesk.Revit.DB.Document RevitDocument
		{
			get
			{
				return document;
			}
		}

        public Autodesk.Revit.DB.FamilyInstance RevitFamilyInstance
		{
			get
			{
				return familyInstance;
			}
		}
	}
}

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Document builder driven by a 3D meta document through ordered abstract steps; 2D content and
	/// bounding box use are both on by default.
	/// </summary>
	public abstract class StaticDocumentBuilder : DocumentBuilder
	{
		private bool useContentIn2D;
		private bool useBoundingBoxIn2D;

		public bool UseContentIn2D
		{
			get { return useContentIn2D; }
			set { useContentIn2D = value; }
		}

		public bool UseBoundingBoxIn2D
		{
			get { return useBoundingBoxIn2D; }
			set { useBoundingBoxIn2D = value; }
		}

		protected abstract unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateTargetDocument(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void ConfigureReferencePlanes(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void ConfigureAttachmentPlane(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CalculateContentPosition(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		/// <summary>
		/// Places one member symbol at the given offset and transform in the CAD document.
		/// </summary>
		protected abstract FamilyInstance CreateFamilyInstance(Document cadDocument, FamilySymbol memberSymbol, XYZ placementOffset, Transform memberPosition);

		protected StaticDocumentBuilder(UIApplication _application)
			: base(_application)
		{
			useContentIn2D = true;
			useBoundingBoxIn2D = true;
		}
	}
}

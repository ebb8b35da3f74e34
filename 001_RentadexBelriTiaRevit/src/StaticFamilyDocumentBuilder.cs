using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Adds plain or hierarchical geometry creation; cross-links start off.
	/// </summary>
	public abstract class StaticFamilyDocumentBuilder : StaticDocumentBuilder
	{
		private bool buildCrossLinks;

		public bool BuildCrossLinks
		{
			get { return buildCrossLinks; }
			set { buildCrossLinks = value; }
		}

		protected abstract unsafe void CreateContentGeometryPlain(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateContentGeometryHierarchical(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		public StaticFamilyDocumentBuilder(UIApplication _application)
			: base(_application)
		{
			buildCrossLinks = false;
		}
	}
}

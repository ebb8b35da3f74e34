using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Holds box settings for one solid; defaults are a unit cube at the identity transform, solid,
	/// with no category.
	/// </summary>
	public class CuboidBuilder
	{
		private Document document;
		private string category;
		private Transform position;
		private XYZ extents;
		private bool isVoid;

		public CuboidBuilder(Document _document)
		{
			document = _document;
			category = string.Empty;
			position = Transform.Identity;
			extents = new XYZ(1.0, 1.0, 1.0);
			isVoid = false;
		}
	}
}

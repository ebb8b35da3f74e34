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

		/// <summary>
		/// Gets or sets the frame of the box's lower corner; the box spans the extents along its axes.
		/// </summary>
		public Transform Position
		{
			get { return position; }
			set { position = value; }
		}

		public XYZ Extents
		{
			get { return extents; }
			set { extents = value; }
		}

		public bool IsVoid
		{
			get { return isVoid; }
			set { isVoid = value; }
		}

		/// <summary>
		/// Creates the box as an extrusion; needs an open transaction.
		/// </summary>
		public Extrusion Construct()
		{
			SketchBuilder sketch = new SketchBuilder(position, 0.0);
			sketch.AddPolygon(new[] { XYZ.Zero, new XYZ(extents.X, 0.0, 0.0), new XYZ(extents.X, extents.Y, 0.0), new XYZ(0.0, extents.Y, 0.0) });
			return new ExtrusionBuilder(document) { Position = position, Profile = sketch.Sketch, Length = extents.Z, IsVoid = isVoid }.Construct();
		}
	}
}

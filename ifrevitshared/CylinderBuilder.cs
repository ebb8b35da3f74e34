/*
 * Stores the document and the radius, length, frame and void flag of a cylinder, starting as a
 * unit-sized solid at the identity frame.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class CylinderBuilder
	{
		private Document document;
		private string category;
		private Transform position;
		private double radius;
		private double length;
		private bool isVoid;

		public CylinderBuilder(Document _document)
		{
			document = _document;
			category = string.Empty;
			position = Transform.Identity;
			radius = 1.0;
			length = 1.0;
			isVoid = false;
		}
	}
}

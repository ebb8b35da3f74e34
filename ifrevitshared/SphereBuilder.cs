/*
 * Stores the document and the radius, frame and void flag of a sphere, starting as a unit-radius
 * solid at the identity frame.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class SphereBuilder
	{
		private Document document;
		private string category;
		private Transform position;
		private double radius;
		private bool isVoid;

		public SphereBuilder(Document _document)
		{
			document = _document;
			category = string.Empty;
			position = Transform.Identity;
			radius = 1.0;
			isVoid = false;
		}
	}
}

/*
 * Holds the settings for a revolved form in a Revit document: a profile of curve loops, an axis,
 * an angle, a turning direction, a placement transform, a category and a void flag.
 */
using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public class RevolutionBuilder
	{
		/// <summary>
		/// Defaults are identity placement, an empty profile and category, an axis from the origin
		/// along Z, an angle of 360.0, counterclockwise turning and a solid rather than a void.
		/// </summary>
		public RevolutionBuilder(global::Autodesk.Revit.DB.Document _document)
		{
			document = _document;
			category = string.Empty;
			position = global::Autodesk.Revit.DB.Transform.Identity;
			profile = new global::Autodesk.Revit.DB.CurveArrArray();
			axis = global::Autodesk.Revit.DB.Line.CreateBound(global::Autodesk.Revit.DB.XYZ.Zero, global::Autodesk.Revit.DB.XYZ.BasisZ);
			angle = 360.0;
			direction = Direction.CCW;
			isVoid = false;
		}

		public enum Direction
		{
			CW,
			CCW,
			Both
		}

		private global::Autodesk.Revit.DB.Document document;
		private string category;
		private global::Autodesk.Revit.DB.Transform position;
		private global::Autodesk.Revit.DB.CurveArrArray profile;
		private global::Autodesk.Revit.DB.Line axis;
		private double angle;
		private Direction direction;
		private bool isVoid;
	}
}

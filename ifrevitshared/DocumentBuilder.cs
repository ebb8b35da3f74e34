using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Base for builders that produce a Revit document from catalog data.
	/// </summary>
	public abstract class DocumentBuilder
	{
		protected UIApplication application;
		protected string targetFolder;
		protected string targetFile;

		public abstract Document Construct();

		/// <summary>
		/// Gets or sets the folder the built document is saved into.
		/// </summary>
		public string TargetFolder
		{
			get { return targetFolder; }
			set { targetFolder = value; }
		}

		/// <summary>
		/// Gets or sets the file name the built document is saved under.
		/// </summary>
		public string TargetFile
		{
			get { return targetFile; }
			set { targetFile = value; }
		}

		public DocumentBuilder(UIApplication _application)
		{
			application = _application;
			targetFolder = string.Empty;
			targetFile = string.Empty;
		}

		/// <summary>
		/// Despite the normal argument, this returns the first plane parallel to XY that passes
		/// through the origin, or null.
		/// </summary>
		protected ReferencePlane FindReferencePlane(Document document, XYZ normal)
		{
			var planes = DocumentUtils.ListReferencePlanes(document);
			var nrmBasis = XYZ.BasisZ;
			var point = XYZ.Zero;
			foreach (var plane in planes)
			{
				var xyz = plane.GetPlane().Normal;
				var orig = plane.GetPlane().Origin;
				var dprod = nrmBasis.DotProduct(xyz);
				var dproddist = (point - orig).DotProduct(xyz);
				// Planes whose normal is not within about 1e-8 of plus or minus Z are skipped.
				if (Math.Abs(dprod) < 0.99999999)
				{
					continue;
				}
				// Skips planes whose distance from the origin is more than 1e-8 feet.
				if (Math.Abs(dproddist) > 1.0E-08)
				{
					continue;
				}
				return plane;
			}
			return null;
		}

		/// <summary>
		/// Splits a transform into origin and X, Y, Z Euler angles in radians, the inverse of
		/// ComposeTransform.
		/// </summary>
		protected void DecomposeTransform(Transform t, ref XYZ translation, ref XYZ rotation)
		{
			double mxx = t.BasisX.X;
			double mxy = t.BasisX.Y;
			double mxz = t.BasisX.Z;
			double myy = t.BasisY.Y;
			double myz = t.BasisY.Z;
			double mzy = t.BasisZ.Y;
			double mzz = t.BasisZ.Z;
			// cy is pitch in minus pi/2 to pi/2, taken from the X basis.
			double c = Math.Sqrt((mxx * mxx) + (mxy * mxy));
			double s = -mxz;
			double cy = Math.Atan2(s, c);
			// Near plus or minus 90 degrees the X and Z angles become coupled, so X is set to 0
			// and Z carries the whole turn.
			if (Math.Abs(cy - 1.5707963267948966) < 1.0E-06)
			{
				double rz = myy;
				double rx = mzy;
				double cz = Math.Atan2(rx, rz);
				translation = t.Origin;
				rotation = new XYZ(0, cy, cz);
				return;
			}
			else if (Math.Abs(cy + 1.5707963267948966) < 1.0E-06)
			{
				double rz2 = myy;
				double rx2 = mzy;
				double cz2 = -Math.Atan2(rx2, rz2);
				translation = t.Origin;
				rotation = new XYZ(0, cy, cz2);
				return;
			}
			// Cos(cy) cannot be near zero here, because those cases returned above.
			double ry = mxx / Math.Cos(cy);
			double rx3 = mxy / Math.Cos(cy);
			double cz3 = Math.Atan2(rx3, ry);
			double ry2 = mzz / Math.Cos(cy);
			double rx4 = myz / Math.Cos(cy);
			double cx = Math.Atan2(rx4, ry2);
			translation = t.Origin;
			rotation = new XYZ(cx, cy, cz3);
		}

		/// <summary>
		/// Applies X, then Y, then Z rotation, then the translation; changing the order changes the
		/// result.
		/// </summary>
		protected void ComposeTransform(XYZ translation, XYZ rotation, ref Transform t)
		{
			double cx = rotation.X;
			Transform tx = Transform.CreateRotation(new XYZ(1, 0, 0), cx);
			double cy = rotation.Y;
			Transform ty = Transform.CreateRotation(new XYZ(0, 1, 0), cy);
			double cz = rotation.Z;
			Transform tz = Transform.CreateRotation(new XYZ(0, 0, 1), cz);
			Transform txyz = Transform.CreateTranslation(translation);
			t = txyz * tz * ty * tx;
		}

		/// <summary>
		/// Encodes radians as rounded whole degrees, for example pi/2 and 0 give "X90Y0".
		/// </summary>
		protected string EncodeRotation(double rx, double ry)
		{
			int num = (int)Math.Round(rx * 180.0 / Math.PI);
			int num2 = (int)Math.Round(ry * 180.0 / Math.PI);
			// Uses current-culture formatting, unlike the invariant option parsing.
			string text = num2.ToString();
			string result = "Y";
			int num3 = num;
			return "X" + num3.ToString() + result + text;
		}
	}
}

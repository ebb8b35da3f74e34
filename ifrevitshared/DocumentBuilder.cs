/*
 * Abstract base for builders that produce a Revit document through Construct, holding the UI
 * application and a target folder and file name that both start empty. Subclasses also get
 * geometry helpers: finding a reference plane through the origin, splitting a transform into a
 * translation and X/Y/Z rotation angles, composing such a pair back into a transform, and encoding
 * two rotation angles as short text.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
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
		/// Returns the first listed plane whose normal is parallel to Z within a dot-product
		/// tolerance of 1e-8 and which passes within 1e-8 of the origin, or null when no plane
		/// qualifies.
		/// </summary>
		protected ReferencePlane FindReferencePlane(Document document, XYZ normal)
		{
			var planes = DocumentUtils.ListReferencePlanes(document);
			var nrmBasis = XYZ.BasisZ;
			var point = XYZ.Zero;
			foreach (var plane in planes)
			{
				var planeNormal = plane.GetPlane().Normal;
				var orig = plane.GetPlane().Origin;
				var dprod = nrmBasis.DotProduct(planeNormal);
				var dproddist = (point - orig).DotProduct(planeNormal);
				// Taking the absolute value accepts normals pointing either way along Z.
				if (Math.Abs(dprod) < 0.99999999)
				{
					continue;
				}
				if (Math.Abs(dproddist) > 1.0E-08)
				{
					continue;
				}
				return plane;
			}
			return null;
		}

		/// <summary>
		/// Reads the angles in the Z·Y·X order that ComposeTransform uses. BasisX equals (cos y cos
		/// z, cos y sin z, -sin y), so cy = atan2(-m_xz, sqrt(m_xx²+m_xy²)) stays in [-π/2, π/2].
		/// For example, a 90° turn about Z gives BasisX (0,1,0), so cy = 0, cz = atan2(1,0) = π/2
		/// and cx = 0.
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
			double c = Math.Sqrt((mxx * mxx) + (mxy * mxy));
			double s = -mxz;
			double cy = Math.Atan2(s, c);
			// At cy = ±π/2, cos(cy) would be zero in the divisions below, so X is fixed at 0 and
			// the remaining turn, read from BasisZ.Y and BasisY.Y, goes into Z.
			if (Math.Abs(cy - 1.5707963267948966) < 1.0E-06)
			{
				translation = t.Origin;
				rotation = new XYZ(0, cy, Math.Atan2(mzy, myy));
				return;
			}
			else if (Math.Abs(cy + 1.5707963267948966) < 1.0E-06)
			{
				translation = t.Origin;
				rotation = new XYZ(0, cy, -Math.Atan2(mzy, myy));
				return;
			}
			double cosZ = mxx / Math.Cos(cy);
			double sinZ = mxy / Math.Cos(cy);
			double cz = Math.Atan2(sinZ, cosZ);
			double cosX = mzz / Math.Cos(cy);
			double sinX = myz / Math.Cos(cy);
			double cx = Math.Atan2(sinX, cosX);
			translation = t.Origin;
			rotation = new XYZ(cx, cy, cz);
		}

		/// <summary>
		/// Revit's * applies the right operand first, so points turn about X, then Y, then Z, and
		/// are then translated; the angles are in radians.
		/// </summary>
		protected void ComposeTransform(XYZ translation, XYZ rotation, ref Transform t)
		{
			Transform tx = Transform.CreateRotation(XYZ.BasisX, rotation.X);
			Transform ty = Transform.CreateRotation(XYZ.BasisY, rotation.Y);
			Transform tz = Transform.CreateRotation(XYZ.BasisZ, rotation.Z);
			Transform txyz = Transform.CreateTranslation(translation);
			t = txyz * tz * ty * tx;
		}

		/// <summary>
		/// Rounds each radian angle to whole degrees; for example, rx = π/2 and ry = -π/4 give
		/// "X90Y-45".
		/// </summary>
		protected string EncodeRotation(double rx, double ry)
		{
			int degreesX = (int)Math.Round(rx * 180.0 / Math.PI);
			int degreesY = (int)Math.Round(ry * 180.0 / Math.PI);
			return "X" + degreesX.ToString() + "Y" + degreesY.ToString();
		}
	}
}

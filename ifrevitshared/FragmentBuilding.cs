using Autodesk.Revit.DB;

#pragma warning disable CS1591
namespace Rentadex.BelriTia.Revit
{
    /// <summary>Builder to construct a sketch.</summary>
    public class SketchBuilder
    {
        /// <summary>Constructor.</summary>
        /// <param name="_sketchPosition">Transformation from local sketch coordinates to Revit coordinates.</param>
        /// <param name="_zOffset">Offset in z-direction to visit, typically a buffer for an immediate revolve cut to maintain stability (would otherwise incur failing the regeneration).</param>
        public SketchBuilder(Transform _sketchPosition, double _zOffset)
        {
            // The transform is stored as given and maps local sketch coordinates into Revit
            // coordinates.
            position    = _sketchPosition;
            sketch      = new CurveArrArray();
            insertFront = false;
            zOffset     = _zOffset;
        }

        /// <summary>Gets the loops drawn so far, in Revit coordinates.</summary>
        public CurveArrArray Sketch
        {
            get { return sketch; }
        }

        /// <summary>Adds a closed loop of lines through points given in local sketch coordinates.</summary>
        /// <param name="points">Corner points, in order.</param>
        public void AddPolygon(System.Collections.Generic.IList<XYZ> points)
        {
            loop = new CurveArray();
            for (int i = 0; i < points.Count; ++i)
                loop.Append(Line.CreateBound(Place(points[i]), Place(points[(i + 1) % points.Count])));
            sketch.Append(loop);
        }

        private XYZ Place(XYZ point)
        {
            return position.OfPoint(new XYZ(point.X, point.Y, point.Z + zOffset));
        }
        
        private Transform position;
        private CurveArrArray sketch;
        /// <summary>
        /// The current loop stays null until a loop is started.
        /// </summary>
        private CurveArray loop;
        private bool insertFront;
        private double zOffset;
    };

    /// <summary>Builder to construct an extrusion.</summary>
    public class ExtrusionBuilder
    {
        /// <summary>
        /// Both extrudes along the normal and against it.
        /// </summary>
        public enum Direction { AlignedNormal, AgainstNormal, Both }

        /// <summary>Constructor.</summary>
        /// <param name="_document">Document that owns the element.</param>
        public ExtrusionBuilder(Document _document)
        {
            document = _document;
            category = string.Empty;
            position = Transform.Identity;
            profile  = new CurveArrArray();
            // Default length is 1.0 Revit internal unit, which is one foot, along the normal,
            // creating a solid and not a void.
            length   = 1.0;
            direction = Direction.AlignedNormal;
            isVoid   = false;
        }

        /// <summary>Gets or sets the frame whose XY plane holds the profile; the extrusion runs along its Z.</summary>
        public Transform Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>Gets or sets the profile loops, in Revit coordinates on the position's XY plane.</summary>
        public CurveArrArray Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        public double Length
        {
            get { return length; }
            set { length = value; }
        }

        public bool IsVoid
        {
            get { return isVoid; }
            set { isVoid = value; }
        }

        /// <summary>Creates the extrusion in the document; needs an open transaction.</summary>
        public Extrusion Construct()
        {
            SketchPlane plane = SketchPlane.Create(document, Plane.CreateByOriginAndBasis(position.Origin, position.BasisX, position.BasisY));
            return document.FamilyCreate.NewExtrusion(!isVoid, profile, plane, length);
        }

        private Document document;
        private string category;
        private Transform position;
        private CurveArrArray profile;
        private double length;
        private Direction direction;
        private bool isVoid;
    };
}

using Autodesk.Revit.DB;

#pragma warning disable CS1591
namespace Rentadex.BelriTia.Revit
{
    /// <summary>Builder to construct a connector.</summary>
    public class ConnectorHostBuilder
    {
        /// <summary>Constructor.</summary>
        /// <param name="_document">Document the connector will partake in.</param>
        public ConnectorHostBuilder(Autodesk.Revit.DB.Document _document)
        {
            document = _document;
            // Defaults place the connector at the origin facing +Z, with the X axis as its
            // alignment.
            center = XYZ.Zero;
            direction = XYZ.BasisZ;
            alignment = XYZ.BasisX;
        }

        /// <summary>Gets or sets the position to place the connector at.</summary>
        public XYZ Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>Gets or sets the connector's normal.</summary>
        public XYZ Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>Gets or sets the direction pointing into the connector facing where the pipe flow direction aligns with.</summary>
        public XYZ Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        /// <summary>Creates a 10 mm host block behind the center and a pipe connector on its face along the direction; needs an open transaction.</summary>
        public ConnectorElement Construct()
        {
            double size = UnitUtils.ConvertToInternalUnits(10.0, UnitTypeId.Millimeters);
            XYZ side = direction.CrossProduct(alignment);
            Transform frame = Transform.Identity;
            frame.BasisX = alignment;
            frame.BasisY = side;
            frame.BasisZ = direction;
            frame.Origin = center - (alignment + side).Multiply(size / 2.0) - direction.Multiply(size);
            Extrusion host = new CuboidBuilder(document) { Position = frame, Extents = new XYZ(size, size, size) }.Construct();
            foreach (GeometryObject geometry in host.get_Geometry(new Options { ComputeReferences = true }))
                if (geometry is Solid)
                    foreach (Face face in ((Solid)geometry).Faces)
                        if (face is PlanarFace && ((PlanarFace)face).FaceNormal.IsAlmostEqualTo(direction))
                            return ConnectorElement.CreatePipeConnector(document, Autodesk.Revit.DB.Plumbing.PipeSystemType.OtherPipe, face.Reference);
            throw new System.InvalidOperationException("The connector host has no face along the connector's direction.");
        }

        private Document document;
        private XYZ center;
        private XYZ direction;
        private XYZ alignment;
    }
}

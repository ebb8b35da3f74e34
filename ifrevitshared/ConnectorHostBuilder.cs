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
            connectorClass = "Pipe";
            systemType = string.Empty;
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

        /// <summary>Gets or sets the Revit connector class: Pipe, Duct or Electrical; any other is a pipe connector.</summary>
        public string Class
        {
            get { return connectorClass; }
            set { connectorClass = value; }
        }

        /// <summary>Gets or sets the connector's system type, a member name of its class's system type; empty takes OtherPipe, OtherAir or UndefinedSystemType.</summary>
        public string SystemType
        {
            get { return systemType; }
            set { systemType = value; }
        }

        /// <summary>Creates a 10 mm host block behind the center and a connector of the class on its face along the direction; needs an open transaction.</summary>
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
                            return CreateConnector(face.Reference);
            throw new System.InvalidOperationException("The connector host has no face along the connector's direction.");
        }

        private ConnectorElement CreateConnector(Reference face)
        {
            if (connectorClass == "Duct")
                return ConnectorElement.CreateDuctConnector(document, SystemTypeOr(Autodesk.Revit.DB.Mechanical.DuctSystemType.OtherAir), ConnectorProfileType.Rectangular, face);
            if (connectorClass == "Electrical")
                return ConnectorElement.CreateElectricalConnector(document, SystemTypeOr(Autodesk.Revit.DB.Electrical.ElectricalSystemType.UndefinedSystemType), face);
            return ConnectorElement.CreatePipeConnector(document, SystemTypeOr(Autodesk.Revit.DB.Plumbing.PipeSystemType.OtherPipe), face);
        }

        private T SystemTypeOr<T>(T absent)
        {
            return systemType.Length > 0 ? (T)System.Enum.Parse(typeof(T), systemType) : absent;
        }

        private Document document;
        private XYZ center;
        private XYZ direction;
        private XYZ alignment;
        private string connectorClass;
        private string systemType;
    }
}

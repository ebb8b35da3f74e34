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

        private Document document;
        private XYZ center;
        private XYZ direction;
        private XYZ alignment;
    }
}

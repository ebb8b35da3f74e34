using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Helper to build a plane alignment for an extruder.
    /// </summary>
    public class ExtrusionPlaneAlignmentBuilder
    {
        /// <summary>
        /// The document the plane is created for.
        /// </summary>
        private Document document;

        /// <summary>
        /// The resulting reference plane.
        /// </summary>
        private ReferencePlane plane;

        /// <summary>
        /// The resulting extrusion.
        /// </summary>
        private Extrusion extrusion;

        /// <summary>
        /// Initializes a new instance of a <c>ExtrusionPlaneAlignmentBuilder</c> class.
        /// </summary>
        /// <param name="_document">The document used for that operation.</param>
        public ExtrusionPlaneAlignmentBuilder(Document _document)
        {
            // Plane and extrusion stay null until a build step sets them, so readers must check
            // for null first.
            document = _document;
            plane = null;
            extrusion = null;
        }
    }
}

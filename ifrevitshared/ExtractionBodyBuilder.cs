using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Xml.XPath;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Descriptor of extraction boundary represetantion.
    /// </summary>
    public class ExtractionBodyDesc
    {
        /// <summary>
        /// The class name including the library name.
        /// </summary>
        private string className;

        /// <summary>
        /// The position of the body in the part coordinate system.
        /// </summary>
        private Transform position;

        /// <summary>
        /// The list of shape parameters.
        /// </summary>
        private IDictionary<string, object> parameters;

        /// <summary>
        /// Initializes a new instance of a <c>ExtractionBodyDesc</c> class.
        /// </summary>
        /// <param name="_className">The class name including library name.</param>
        /// <param name="_position">The position in global coordinates.</param>
        public ExtractionBodyDesc(string _className, Transform _position)
        {
            // The descriptor keeps the transform reference it is given, so later changes to that
            // transform show through Position.
            className = _className;
            position = _position;
            // Parameters always starts empty and is never null, so callers add shape parameters
            // after construction.
            parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// The class name of the shape including the library name.
        /// </summary>
        public string ClassName
        {
            // Returns the name exactly as given, which may include the library prefix the builders
            // match on.
            get
            {
                return className;
            }
        }

        /// <summary>
        /// The position of the shape in the part coordinate system.
        /// </summary>
        public Transform Position
        {
            // Despite the constructor note, this is read as the position in the part coordinate
            // system by the builders.
            get
            {
                return position;
            }
        }

        /// <summary>
        /// The list of shape parameters.
        /// </summary>
        public IDictionary<string, object> Parameters
        {
            // The same dictionary instance is returned each time, so callers fill it in place
            // rather than replacing it.
            get
            {
                return parameters;
            }
        }
    }

    /// <summary>
    /// The base class for a boundary representation constructor.
    /// </summary>
    public abstract class ExtractionBodyBuilder
    {
        /// <summary>
        /// Indicates whether the shape type is supported.
        /// </summary>
        /// <param name="desc">The shape descriptor.</param>
        /// <returns>True if it supports, false otherwise.</returns>
        public abstract bool Supports(ExtractionBodyDesc desc);

        /// <summary>
        /// Constructs the boundary represetation.
        /// </summary>
        /// <param name="document">The document the shape is constructed for.</param>
        /// <param name="memberTransform">The member coordinate system.</param>
        /// <param name="desc">The shape descriptor.</param>
        /// <returns>The form. Null if not supported.</returns>
        public abstract GenericForm Construct(Document document, Transform memberTransform, ExtractionBodyDesc desc);
    }

    /// <summary>
    /// Some utility mehtods used by the class derivations.
    /// </summary>
    public abstract class ExtractionBodyUtils
    {
        /// <summary>
        /// Registers the available builders.
        /// </summary>
        private static IList<ExtractionBodyBuilder> builders = new List<ExtractionBodyBuilder>();
    }
}

using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Provides all of the function required to create new Revit Pipe Types in Revit projects.
    /// </summary>
    public class PipeTypeBuilder
    {
        private Document targetDocument;

        private String sourcePath;

        private IntPtr sourceDocument;

        /// <summary>
        /// Constructor initializes all of the key parameters
        /// required to properly execute the pipe type builder
        /// algorithm.
        /// </summary>
        /// <param name="_project">Revit Document object representing the target Revit project</param>
        public PipeTypeBuilder(Document _project)
        {
            targetDocument = _project;

            // The handle to the source document stays zero until a source is opened; the source
            // path starts out null.
            sourceDocument = IntPtr.Zero;
        }
    }
}

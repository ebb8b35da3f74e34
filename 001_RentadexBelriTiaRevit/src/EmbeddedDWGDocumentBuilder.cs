using System;
using Document = Autodesk.Revit.DB.Document;
using UIApplication = Autodesk.Revit.UI.UIApplication;
using View = Autodesk.Revit.DB.View;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Factory that constructes family documents with embedded DWG content.
    /// </summary>
    public class EmbeddedDWGDocumentBuilder : DocumentBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_application">Autodesk Revit UI Application context.</param>
        public EmbeddedDWGDocumentBuilder( UIApplication _application ) : base ( _application )
        {

        }

        private Document targetDocument;
        private View targetView;
        private string sourcePath;
        /// <summary>
        /// Handle to a native source document; IntPtr fields default to Zero until they are
        /// assigned.
        /// </summary>
        private System.IntPtr sourceDocument;
        private string sourceView;
    }
}

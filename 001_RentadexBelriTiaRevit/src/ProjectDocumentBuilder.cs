using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    public class ProjectDocumentBuilder : StaticDocumentBuilder
    {
        protected string sourcePath = string.Empty;

        /// <summary>
        /// Zero means no source document has been opened.
        /// </summary>
        protected System.IntPtr sourceDocument = System.IntPtr.Zero;

        public ProjectDocumentBuilder(UIApplication _application) : base(_application)
        {
        }
    }
}

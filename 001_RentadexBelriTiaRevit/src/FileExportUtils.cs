using System.Collections.Generic;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;

using Rentadex.BelriTia.Revit;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Manages file exports using exporters registered for the application.
    /// </summary>
    public static class FileExportUtils
    {
        /// <summary>
        /// The list of file exporters registered at the application.
        /// </summary>
        private static IList<FileExporter> exporters = new List<FileExporter>();
    }
}

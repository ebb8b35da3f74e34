using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in SAT format and answers the dialogs Revit raises during that export.
    /// </summary>
    public class FileExporterSAT : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "SAT", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Revit's own SAT export of the document's 3D view; dialogs raised meanwhile are answered
        /// by OnDialogBoxShowing.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            UIControlledApplication application = FileExportUtils.Application;
            if (application != null) application.DialogBoxShowing += OnDialogBoxShowing;
            try
            {
                View3D view = DocumentUtils.Get3DView(document);
                List<ElementId> views = new List<ElementId>();
                if (view != null) views.Add(view.Id);
                if (!document.Export(Path.GetDirectoryName(Path.GetFullPath(filePath)), Path.GetFileName(filePath), views, new SATExportOptions()))
                {
                    throw new InvalidOperationException("Revit did not export " + filePath);
                }
            }
            finally
            {
                if (application != null) application.DialogBoxShowing -= OnDialogBoxShowing;
            }
        }

        /// <summary>
        /// Picks the first command link on any dialog this handler sees, so the export runs without
        /// asking the user.
        /// </summary>
        public void OnDialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
        {
            e.OverrideResult((int)TaskDialogResult.CommandLink1);
        }
    }
}

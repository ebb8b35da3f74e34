using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in SAT format and answers the dialogs Revit raises during that export.
    /// </summary>
    public class FileExporterSAT : FileExporter
    {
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

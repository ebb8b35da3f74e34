using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in STL format through the shared exporter base.
    /// </summary>
    public class FileExporterSTL : FileExporter
    {
    }
}

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in STEP format through the shared exporter base.
    /// </summary>
    public class FileExporterSTEP : FileExporter
    {
    }
}

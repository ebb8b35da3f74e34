namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models as comma separated values through the shared exporter base.
    /// </summary>
    public class FileExporterCSV : FileExporter
    {
    }
}

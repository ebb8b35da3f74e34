using ICSharpCode.SharpZipLib.Zip;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in PSM format, with zip support available from SharpZipLib.
    /// </summary>
    public class FileExporterPSM : FileExporter
    {
    }
}

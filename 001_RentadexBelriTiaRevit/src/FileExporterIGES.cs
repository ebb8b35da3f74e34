using System.Xml.XPath;

using ICSharpCode.SharpZipLib.Zip;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in IGES format, with zip support available from SharpZipLib.
    /// </summary>
    public class FileExporterIGES : FileExporter
    {
    }
}

using System.Xml.XPath;
using System.Drawing.Imaging;

using ICSharpCode.SharpZipLib.Zip;

using _VRML;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in ZJV format, using zip packing, image output and VRML data.
    /// </summary>
    public class FileExporterZJV : FileExporter
    {
    }
}

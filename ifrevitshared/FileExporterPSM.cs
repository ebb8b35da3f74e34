using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using ICSharpCode.SharpZipLib.Zip;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in PSM format, with zip support available from SharpZipLib.
    /// </summary>
    public class FileExporterPSM : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "PSM", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A zip package of the model's triangles ("model.stl") and its type's parameter values
        /// ("attributes.csv"), both written with the options given.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(filePath)))
            {
                FileExportUtils.AddZipEntry(zip, "model.stl", new FileExporterSTL(), document, options);
                FileExportUtils.AddZipEntry(zip, "attributes.csv", new FileExporterCSV(), document, options);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models as comma separated values through the shared exporter base.
    /// </summary>
    public class FileExporterCSV : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "CSV", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One row per parameter of the current type: name and value; the "Separator" option
        /// (default ",") parts the columns.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            string separator = FileExportUtils.GetOption(options, "Separator", ",");
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.WriteLine("Parameter" + separator + "Value");
                foreach (KeyValuePair<string, string> pair in FileExportUtils.GetParameterValues(document))
                {
                    writer.WriteLine(Quote(pair.Key, separator) + separator + Quote(pair.Value, separator));
                }
            }
        }

        private static string Quote(string value, string separator)
        {
            value = value ?? string.Empty;
            return value.Contains(separator) || value.Contains("\"") || value.Contains("\n") ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.XPath;
using Autodesk.Revit.DB;

using ICSharpCode.SharpZipLib.Zip;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in IGES format, with zip support available from SharpZipLib.
    /// </summary>
    public class FileExporterIGES : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "IGES", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Plain text IGES: each of the document's triangles as a closed 3D polyline (entity 106
        /// form 12) in the "Units" option's unit; a ".zip" path gets the IGES file packed inside.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            string units = FileExportUtils.GetOption(options, "Units", "mm");
            double scale = FileExportUtils.GetScale(options);
            string name = FileExportUtils.GetOption(options, "Name", document.Title);
            string date = DateTime.Now.ToString("yyyyMMdd.HHmmss", CultureInfo.InvariantCulture);
            int[] unitFlags = { 1, 2, 4, 6, 10 };
            int unitFlag = Array.IndexOf(new string[] { "in", "mm", "ft", "m", "cm" }, units.ToLowerInvariant());
            string global = "1H,,1H;," + H(name) + "," + H(Path.GetFileName(filePath)) + "," + H("Revit") + "," + H("BelriTia") + ",32,38,6,308,15," + H(name) + ",1.0,"
                + (unitFlag < 0 ? 3 : unitFlags[unitFlag]) + "," + H(units.ToUpperInvariant()) + ",1,0.01," + H(date) + ",0.000001,0.0," + H(FileExportUtils.GetOption(options, "Author", Environment.UserName)) + ",,11,0," + H(date) + ";";
            StringBuilder directory = new StringBuilder(), parameters = new StringBuilder();
            int d = 0, p = 0;
            foreach (XYZ[] triangle in FileExportUtils.GetTriangles(document))
            {
                StringBuilder data = new StringBuilder("106,2,4");
                foreach (XYZ v in new XYZ[] { triangle[0], triangle[1], triangle[2], triangle[0] })
                {
                    data.Append(",").Append(FileExportUtils.FormatReal(v.X * scale)).Append(",").Append(FileExportUtils.FormatReal(v.Y * scale)).Append(",").Append(FileExportUtils.FormatReal(v.Z * scale));
                }
                int first = p + 1;
                foreach (string line in Split(data.Append(";").ToString(), 64))
                {
                    parameters.Append(line.PadRight(64)).Append(string.Format("{0,8}P{1,7}", d + 1, ++p)).Append("\r\n");
                }
                directory.Append(string.Format("{0,8}{1,8}{2,8}{3,8}{4,8}{5,8}{6,8}{7,8}{8,8}D{9,7}\r\n", 106, first, 0, 0, 0, 0, 0, 0, "00000000", ++d));
                directory.Append(string.Format("{0,8}{1,8}{2,8}{3,8}{4,8}{5,8}{6,8}{7,8}{8,8}D{9,7}\r\n", 106, 0, 0, p - first + 1, 12, "", "", "", 0, ++d));
            }
            StringBuilder iges = new StringBuilder();
            iges.Append(("Revit family " + name).PadRight(72)).Append("S      1\r\n");
            int g = 0;
            foreach (string line in Split(global, 72))
            {
                iges.Append(line.PadRight(72)).Append(string.Format("G{0,7}", ++g)).Append("\r\n");
            }
            iges.Append(directory).Append(parameters);
            iges.Append(string.Format("S{0,7}G{1,7}D{2,7}P{3,7}", 1, g, d, p).PadRight(72)).Append("T      1\r\n");
            if (!string.Equals(Path.GetExtension(filePath), ".zip", StringComparison.OrdinalIgnoreCase))
            {
                File.WriteAllText(filePath, iges.ToString());
                return;
            }
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(filePath)))
            {
                FileExportUtils.AddZipEntry(zip, Path.GetFileNameWithoutExtension(filePath) + ".igs", Encoding.ASCII.GetBytes(iges.ToString()));
            }
        }

        private static string H(string text)
        {
            return text.Length + "H" + text;
        }

        /// <summary>
        /// Cuts the text into lines of at most width characters, after a delimiter where one is near.
        /// </summary>
        private static IEnumerable<string> Split(string text, int width)
        {
            while (text.Length > width)
            {
                int cut = text.LastIndexOf(',', width - 1) + 1;
                if (cut <= 0) cut = width;
                yield return text.Substring(0, cut);
                text = text.Substring(cut);
            }
            yield return text;
        }
    }
}

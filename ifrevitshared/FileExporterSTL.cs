using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in STL format through the shared exporter base.
    /// </summary>
    public class FileExporterSTL : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "STL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ASCII STL of the document's triangles in the "Units" option's unit; "Name" names the solid.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            double scale = FileExportUtils.GetScale(options);
            string name = FileExportUtils.GetOption(options, "Name", document.Title);
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.WriteLine("solid " + name);
                foreach (XYZ[] triangle in FileExportUtils.GetTriangles(document))
                {
                    XYZ normal = (triangle[1] - triangle[0]).CrossProduct(triangle[2] - triangle[0]);
                    normal = normal.IsZeroLength() ? normal : normal.Normalize();
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "  facet normal {0} {1} {2}", normal.X, normal.Y, normal.Z));
                    writer.WriteLine("    outer loop");
                    foreach (XYZ p in triangle)
                    {
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "      vertex {0} {1} {2}", p.X * scale, p.Y * scale, p.Z * scale));
                    }
                    writer.WriteLine("    endloop");
                    writer.WriteLine("  endfacet");
                }
                writer.WriteLine("endsolid " + name);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in STEP format through the shared exporter base.
    /// </summary>
    public class FileExporterSTEP : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "STEP", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Plain text STEP (ISO 10303-21): the document's triangles as one faceted B-rep, in the
        /// "Units" option's unit; "Name" names it.
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            double scale = FileExportUtils.GetScale(options);
            string name = FileExportUtils.GetOption(options, "Name", document.Title).Replace("'", "''");
            List<string> faces = new List<string>();
            int n = 0;
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.WriteLine("ISO-10303-21;");
                writer.WriteLine("HEADER;");
                writer.WriteLine("FILE_DESCRIPTION(('" + name + "'),'2;1');");
                writer.WriteLine("FILE_NAME('" + Path.GetFileName(filePath).Replace("'", "''") + "','" + DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "',(''),(''),'','','');");
                writer.WriteLine("FILE_SCHEMA(('CONFIG_CONTROL_DESIGN'));");
                writer.WriteLine("ENDSEC;");
                writer.WriteLine("DATA;");
                foreach (XYZ[] triangle in FileExportUtils.GetTriangles(document))
                {
                    foreach (XYZ p in triangle)
                    {
                        writer.WriteLine("#{0}=CARTESIAN_POINT('',({1},{2},{3}));", ++n, FileExportUtils.FormatReal(p.X * scale), FileExportUtils.FormatReal(p.Y * scale), FileExportUtils.FormatReal(p.Z * scale));
                    }
                    writer.WriteLine("#{0}=POLY_LOOP('',(#{1},#{2},#{3}));", n + 1, n - 2, n - 1, n);
                    writer.WriteLine("#{0}=FACE_OUTER_BOUND('',#{1},.T.);", n + 2, n + 1);
                    writer.WriteLine("#{0}=FACE('',(#{1}));", n + 3, n + 2);
                    n += 3;
                    faces.Add("#" + n);
                }
                writer.WriteLine("#{0}=CLOSED_SHELL('',({1}));", n + 1, string.Join(",", faces));
                writer.WriteLine("#{0}=FACETED_BREP('{1}',#{2});", n + 2, name, n + 1);
                writer.WriteLine("ENDSEC;");
                writer.WriteLine("END-ISO-10303-21;");
            }
        }
    }
}

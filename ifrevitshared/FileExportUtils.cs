using System.Collections.Generic;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;

using Rentadex.BelriTia.Revit;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Manages file exports using exporters registered for the application.
    /// </summary>
    public static class FileExportUtils
    {
        /// <summary>
        /// The list of file exporters registered at the application.
        /// </summary>
        private static IList<FileExporter> exporters = new List<FileExporter>();

        /// <summary>
        /// The application whose dialogs an exporter answers while Revit exports (may be null).
        /// </summary>
        public static Autodesk.Revit.UI.UIControlledApplication Application { get; private set; }

        /// <summary>
        /// Called at start-up with the exporters found in this assembly; replaces those registered before.
        /// </summary>
        public static void Register(IList<FileExporter> fileExporters, Autodesk.Revit.UI.UIControlledApplication application = null)
        {
            exporters.Clear();
            foreach (FileExporter exporter in fileExporters)
            {
                exporters.Add(exporter);
            }
            Application = application;
        }

        public static FileExporter Find(string format)
        {
            foreach (FileExporter exporter in exporters)
            {
                if (exporter.Supports(format)) return exporter;
            }
            return null;
        }

        public static bool Supports(string format)
        {
            return Find(format) != null;
        }

        /// <summary>
        /// Runs the exporter that supports the format; throws when there is none.
        /// </summary>
        public static void Export(Document document, string filePath, string format, IDictionary<string, string> options)
        {
            FileExporter exporter = Find(format);
            if (exporter == null) throw new System.NotSupportedException("No exporter for format " + format);
            exporter.Export(document, filePath, options ?? new Dictionary<string, string>());
        }

        /// <summary>
        /// The option's value, or the default when the options lack it.
        /// </summary>
        public static string GetOption(IDictionary<string, string> options, string key, string defaultValue)
        {
            string value;
            return options != null && options.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) ? value : defaultValue;
        }

        /// <summary>
        /// The factor from Revit's internal length unit to the "Units" option (a unit symbol, "mm" by default).
        /// </summary>
        public static double GetScale(IDictionary<string, string> options)
        {
            return RevitUnitUtils.ConvertFromInternalUnits(GetOption(options, "Units", "mm"), 1.0);
        }

        public static void AddZipEntry(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip, string entryName, byte[] bytes)
        {
            zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName));
            zip.Write(bytes, 0, bytes.Length);
            zip.CloseEntry();
        }

        /// <summary>
        /// Packs what another exporter writes as one entry.
        /// </summary>
        public static void AddZipEntry(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip, string entryName, FileExporter exporter, Document document, IDictionary<string, string> options)
        {
            string path = System.IO.Path.GetTempFileName();
            try
            {
                exporter.Export(document, path, options);
                AddZipEntry(zip, entryName, System.IO.File.ReadAllBytes(path));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// A real number as STEP and IGES write it: invariant, always with a decimal point.
        /// </summary>
        public static string FormatReal(double value)
        {
            return value.ToString("0.0##########", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The faces of the document's element solids, triangulated, each triangle as three points.
        /// </summary>
        public static IList<XYZ[]> GetTriangles(Document document)
        {
            List<XYZ[]> triangles = new List<XYZ[]>();
            Options options = new Options();
            foreach (Element element in new FilteredElementCollector(document).WhereElementIsNotElementType())
            {
                AddTriangles(element.get_Geometry(options), triangles);
            }
            return triangles;
        }

        private static void AddTriangles(GeometryElement geometry, List<XYZ[]> triangles)
        {
            if (geometry == null) return;
            foreach (GeometryObject geometryObject in geometry)
            {
                Solid solid = geometryObject as Solid;
                GeometryInstance instance = geometryObject as GeometryInstance;
                if (instance != null) AddTriangles(instance.GetInstanceGeometry(), triangles);
                if (solid == null) continue;
                foreach (Face face in solid.Faces)
                {
                    Mesh mesh = face.Triangulate();
                    for (int i = 0; i < mesh.NumTriangles; i++)
                    {
                        MeshTriangle triangle = mesh.get_Triangle(i);
                        triangles.Add(new XYZ[] { triangle.get_Vertex(0), triangle.get_Vertex(1), triangle.get_Vertex(2) });
                    }
                }
            }
        }

        /// <summary>
        /// The box around the document's triangles, null without geometry.
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(Document document)
        {
            BoundingBoxXYZ box = null;
            foreach (XYZ[] triangle in GetTriangles(document))
            {
                foreach (XYZ p in triangle)
                {
                    if (box == null) box = new BoundingBoxXYZ { Min = p, Max = p };
                    box.Min = new XYZ(System.Math.Min(box.Min.X, p.X), System.Math.Min(box.Min.Y, p.Y), System.Math.Min(box.Min.Z, p.Z));
                    box.Max = new XYZ(System.Math.Max(box.Max.X, p.X), System.Math.Max(box.Max.Y, p.Y), System.Math.Max(box.Max.Z, p.Z));
                }
            }
            return box;
        }

        /// <summary>
        /// The names and values, as text, of the parameters of a family document's current type
        /// (none for a project).
        /// </summary>
        public static IList<KeyValuePair<string, string>> GetParameterValues(Document document)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            FamilyType familyType = document.IsFamilyDocument ? document.FamilyManager.CurrentType : null;
            if (familyType == null) return values;
            foreach (FamilyParameter parameter in document.FamilyManager.Parameters)
            {
                if (!familyType.HasValue(parameter)) continue;
                values.Add(new KeyValuePair<string, string>(parameter.Definition.Name, parameter.StorageType == StorageType.String ? familyType.AsString(parameter) : familyType.AsValueString(parameter)));
            }
            return values;
        }
    }
}

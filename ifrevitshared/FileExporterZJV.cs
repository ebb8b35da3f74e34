using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Drawing.Imaging;

using ICSharpCode.SharpZipLib.Zip;

using _VRML;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Exports models in ZJV format, using zip packing, image output and VRML data.
    /// </summary>
    public class FileExporterZJV : FileExporter
    {
        public bool Supports(string format)
        {
            return string.Equals(format, "ZJV", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A zip package of the model as a VRML scene ("scene.wrl", in the "Units" option's unit),
        /// a PNG preview ("preview.png", "PreviewSize" pixels square, 256 by default) and the options
        /// ("options.xml").
        /// </summary>
        public void Export(Document document, string filePath, IDictionary<string, string> options)
        {
            IList<XYZ[]> triangles = FileExportUtils.GetTriangles(document);
            double scale = FileExportUtils.GetScale(options);
            VrmlScene scene = new VrmlScene();
            scene.BeginShape(FileExportUtils.GetOption(options, "Name", document.Title), 0.7, 0.7, 0.7);
            foreach (XYZ[] triangle in triangles)
            {
                int[] index = triangle.Select(p => scene.AddPoint(p.X * scale, p.Y * scale, p.Z * scale)).ToArray();
                scene.AddTriangle(index[0], index[1], index[2]);
            }
            StringWriter vrml = new StringWriter();
            scene.Write(vrml);
            XmlDocument xml = new XmlDocument();
            using (XmlWriter writer = xml.CreateNavigator().AppendChild())
            {
                writer.WriteStartElement("Options");
                foreach (KeyValuePair<string, string> option in options)
                {
                    writer.WriteStartElement("Option");
                    writer.WriteAttributeString("Key", option.Key);
                    writer.WriteAttributeString("Value", option.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(filePath)))
            {
                FileExportUtils.AddZipEntry(zip, "scene.wrl", System.Text.Encoding.UTF8.GetBytes(vrml.ToString()));
                FileExportUtils.AddZipEntry(zip, "preview.png", Preview(triangles, int.Parse(FileExportUtils.GetOption(options, "PreviewSize", "256"))));
                FileExportUtils.AddZipEntry(zip, "options.xml", System.Text.Encoding.UTF8.GetBytes(xml.OuterXml));
            }
        }

        /// <summary>
        /// An isometric view from (1, 1, 1), centred: the triangles facing it drawn far to near, shaded by their
        /// slope to a light above.
        /// </summary>
        private static byte[] Preview(IList<XYZ[]> triangles, int size)
        {
            XYZ eye = new XYZ(1, 1, 1).Normalize(), light = new XYZ(1, 0.5, 2).Normalize();
            Func<XYZ, System.Drawing.PointF> project = p => new System.Drawing.PointF((float)((p.X - p.Y) / Math.Sqrt(2)), (float)((2 * p.Z - p.X - p.Y) / Math.Sqrt(6)));
            List<System.Drawing.PointF> all = triangles.SelectMany(t => t.Select(project)).ToList();
            float minX = all.Count == 0 ? 0 : all.Min(q => q.X), maxY = all.Count == 0 ? 0 : all.Max(q => q.Y);
            float width = all.Count == 0 ? 0 : all.Max(q => q.X) - minX, height = all.Count == 0 ? 0 : maxY - all.Min(q => q.Y);
            float factor = (size - 8) / Math.Max(Math.Max(width, height), 1e-9f), left = (size - width * factor) / 2, top = (size - height * factor) / 2;
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size, size))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.Clear(System.Drawing.Color.White);
                    foreach (XYZ[] t in triangles.OrderBy(t => (t[0] + t[1] + t[2]).DotProduct(eye)))
                    {
                        XYZ normal = (t[1] - t[0]).CrossProduct(t[2] - t[0]);
                        if (normal.DotProduct(eye) < 0) continue;
                        int shade = normal.IsZeroLength() ? 128 : 60 + (int)(180 * Math.Abs(normal.Normalize().DotProduct(light)));
                        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(shade, shade, shade)))
                        {
                            graphics.FillPolygon(brush, t.Select(p => { System.Drawing.PointF q = project(p); return new System.Drawing.PointF(left + (q.X - minX) * factor, top + (maxY - q.Y) * factor); }).ToArray());
                        }
                    }
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }
    }
}

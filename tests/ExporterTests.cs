/*
 * Exports one type of a scripted box family through ModelRepresentationProxy and checks each
 * format's file content: STL, STEP, IGES, CSV, the PSM and ZJV archives, and SAT. LabelledFamily
 * gives the types T1 and T2 different Label values and leaves T2 current, so every export of T1
 * shows it reads its own type and not the current one. Further tests export a type placed in a
 * project, refuse an unknown format, and check that the SAT exporter stops answering dialogs after
 * each export. The class runs with the shared add-in fixture through ApiThreadTest, and Scripting
 * creates and edits the documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ICSharpCode.SharpZipLib.Zip;
using Rentadex.BelriTia.Revit;
using Xunit;

namespace Rentadex.BelriTia.Tests
{
    [Collection("Addin")]
    public class ExporterTests : ApiThreadTest
    {
        /// <summary>
        /// The fixture passed to the base supplies the addin whose temporary folder and application
        /// these tests use.
        /// </summary>
        public ExporterTests(AddinFixture addin) : base(addin)
        {
        }

        /// <summary>
        /// Units mm makes the 2 ft box appear as 609.6; Name becomes the solid's name, such as
        /// "solid Box" in STL.
        /// </summary>
        private static readonly Dictionary<string, string> options = new Dictionary<string, string> { { "Units", "mm" }, { "Name", "Box" } };

        /// <summary>The box family with a text parameter "Label" ("one" for T1, "two" for T2, current).</summary>
        private static Document LabelledFamily()
        {
            Document doc = Scripting.NewFamily();
            Scripting.Modify(doc, () =>
            {
                FamilyManager manager = doc.FamilyManager;
                FamilyParameter label = manager.AddParameter("Label", BuiltInParameterGroup.PG_DATA, SpecTypeId.String.Text, false);
                // Types are visited by name, so T2 is set last and stays current.
                foreach (FamilyType type in manager.Types.Cast<FamilyType>().OrderBy(t => t.Name))
                {
                    manager.CurrentType = type;
                    manager.Set(label, type.Name == "T1" ? "one" : "two");
                }
            });
            return doc;
        }

        private static ModelRepresentationProxy TypeT1()
        {
            return Scripting.Family(LabelledFamily()).GetRepresentationByName("T1");
        }

        private string TempFile(string extension)
        {
            // A unique path in the fixture's folder; the file itself is not created.
            return Path.Combine(addin.Folder, Guid.NewGuid().ToString("N") + "." + extension);
        }

        private static int Count(string text, string part)
        {
            // Counts non-overlapping occurrences by how much text removing them deletes, e.g.
            // "abab" with "ab" gives (4 - 0) / 2 = 2.
            return (text.Length - text.Replace(part, "").Length) / part.Length;
        }

        private static Dictionary<string, byte[]> Unzip(string path)
        {
            using (ZipFile zip = new ZipFile(path))
            {
                // Each entry is read fully into memory before the archive is closed; a duplicate
                // entry name would make ToDictionary throw.
                return zip.Cast<ZipEntry>().ToDictionary(e => e.Name, e => { using (MemoryStream m = new MemoryStream()) { zip.GetInputStream(e).CopyTo(m); return m.ToArray(); } });
            }
        }

        /// <summary>
        /// The box has 6 faces, 12 triangles, 2 ft (609.6 mm) high; T1 is exported while T2 is current.
        /// </summary>
        [Theory]
        [InlineData("STL"), InlineData("STEP"), InlineData("IGES"), InlineData("CSV"), InlineData("PSM"), InlineData("ZJV"), InlineData("SAT")]
        public void ExportsOneTypeToEachFormat(string format)
        {
            ModelRepresentationProxy t1 = TypeT1();
            string path = TempFile(format.ToLowerInvariant());
            Assert.True(t1.CanExportToFormat(format));
            // ExportToFile returns 0 on success.
            Assert.Equal(0, t1.ExportToFile(path, format, options));
            string text = File.ReadAllText(path);
            switch (format)
            {
                case "STL":
                    Assert.StartsWith("solid Box", text);
                    Assert.Equal(12, Count(text, "facet normal"));
                    Assert.Contains(" 609.6", text);
                    break;
                case "STEP":
                    Assert.StartsWith("ISO-10303-21;", text);
                    // One FACE entity per triangle, 12 in all.
                    Assert.Equal(12, Count(text, "=FACE("));
                    Assert.Contains("FACETED_BREP('Box'", text);
                    Assert.Contains("609.6", text);
                    break;
                case "IGES":
                    string[] lines = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    // IGES records are fixed 80-column lines; column 73, index 72, holds the
                    // section letter.
                    Assert.All(lines, l => Assert.Equal(80, l.Length));
                    // Each IGES directory entry takes two D lines, so 24 lines mean 12 entities.
                    Assert.Equal(24, lines.Count(l => l[72] == 'D'));
                    Assert.Equal('T', lines.Last()[72]);
                    Assert.Contains("609.6", text);
                    break;
                case "CSV":
                    // Only the header and T1's own label, not the current T2's value.
                    Assert.Equal(new[] { "Parameter,Value", "Label,one" }, File.ReadAllLines(path));
                    break;
                case "PSM":
                    Dictionary<string, byte[]> psm = Unzip(path);
                    // The PSM archive holds exactly the attributes as CSV and the model as STL.
                    Assert.Equal(new[] { "attributes.csv", "model.stl" }, psm.Keys.OrderBy(k => k));
                    Assert.Contains("Label,one", Encoding.UTF8.GetString(psm["attributes.csv"]));
                    Assert.Equal(12, Count(Encoding.UTF8.GetString(psm["model.stl"]), "facet normal"));
                    break;
                case "ZJV":
                    Dictionary<string, byte[]> zjv = Unzip(path);
                    Assert.Equal(new[] { "options.xml", "preview.png", "scene.wrl" }, zjv.Keys.OrderBy(k => k));
                    string scene = Encoding.UTF8.GetString(zjv["scene.wrl"]);
                    Assert.StartsWith("#VRML", scene);
                    Assert.Contains("609.6", scene);
                    // The preview starts with the PNG signature bytes.
                    Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, zjv["preview.png"].Take(4));
                    // The export options are written into options.xml as key-value elements.
                    Assert.Contains("Key=\"Units\" Value=\"mm\"", Encoding.UTF8.GetString(zjv["options.xml"]));
                    break;
                case "SAT":
                    Assert.StartsWith("SAT export of", text);
                    Assert.Contains("Extrusion faces 6", text);
                    break;
            }
        }

        [Fact]
        public void LoadedType_IsExportedFromItsFamily()
        {
            FamilyInstance instance = Scripting.PlaceInstance(LabelledFamily());
            // The proxy wraps the placed instance's symbol in its project document, so the export
            // goes through the loaded family.
            ModelRepresentationProxy t1 = new FamilySymbolProxy(Scripting.Root, instance.Document, instance.Symbol);
            string path = TempFile("csv");
            Assert.Equal(0, t1.ExportToFile(path, "CSV", options));
            Assert.Equal(new[] { "Parameter,Value", "Label,one" }, File.ReadAllLines(path));
        }

        [Fact]
        public void UnknownFormat_IsNotExported()
        {
            ModelRepresentationProxy t1 = TypeT1();
            string path = TempFile("xyz");
            Assert.False(t1.CanExportToFormat("XYZ"));
            // A failed export returns -1, records a NotSupportedException in Helper.Error and
            // writes no file.
            Assert.Equal(-1, t1.ExportToFile(path, "XYZ", options));
            Assert.IsType<NotSupportedException>(t1.Helper.Error);
            Assert.False(File.Exists(path));
        }

        /// <summary>
        /// A dialog shown after a SAT export, whether it wrote the file or failed, is no longer answered
        /// by the exporter (TaskDialog.Show returns Close, not CommandLink1).
        /// </summary>
        [Fact]
        public void Sat_DetachesItsDialogHandlerAfterExporting()
        {
            // Registers every FileExporter against Scripting.UI's session, the session in which
            // TaskDialog.Show is answered.
            FileExportUtils.Register(Injector.InstantiateImplementors<FileExporter>(), new UIControlledApplication(Scripting.UI));
            try
            {
                ModelRepresentationProxy t1 = TypeT1();
                Assert.Equal(0, t1.ExportToFile(TempFile("sat"), "SAT", options));
                // Close shows that no handler from the export chose an answer for this dialog.
                Assert.Equal(TaskDialogResult.Close, TaskDialog.Show("After", "export"));
                // TempFile("missing") is never created, so the SAT path lies in a folder that does
                // not exist and the export fails with -1.
                Assert.Equal(-1, t1.ExportToFile(Path.Combine(TempFile("missing"), "x.sat"), "SAT", options));
                Assert.NotNull(t1.Helper.Error);
                Assert.Equal(TaskDialogResult.Close, TaskDialog.Show("After", "failed export"));
            }
            finally
            {
                // Registers the exporters again on the add-in's application so the other tests run
                // as at start-up.
                FileExportUtils.Register(Injector.InstantiateImplementors<FileExporter>(), addin.Controlled);
            }
        }
    }
}

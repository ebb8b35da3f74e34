/*
 * Builds family and project documents from the meta documents in tests/data and checks what was
 * built: geometry, reference planes, types, family parameters and connectors. Some tests go
 * through the LoadPS3 ribbon command, whose engine slot arguments LoadPS3 swaps for the test's and
 * restores afterwards; others construct SingleVariantFamilyDocumentBuilder or
 * ConfiguratorDocumentBuilder directly. Expected positions are written in millimetres and turned
 * into Revit's internal feet by P and Mm. Variant writes a copy of a data file with extra creation
 * options, and each test uses NewApp for a session of its own and Out for an output folder under
 * the fixture's temporary folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;

// The builders over meta documents in tests/data, with the executors the add-in registers at start-up.
[Collection("Addin")]
public class BuilderTests
{
    /// <summary>
    /// Feet per millimetre, since Revit's internal length unit is the foot; 100 mm is 100 / 304.8 ≈
    /// 0.328 ft.
    /// </summary>
    internal const double Mm = 1.0 / 304.8;
    private readonly AddinFixture addin;

    public BuilderTests(AddinFixture fixture) { addin = fixture; }

    /// <summary>
    /// Data files are looked up in a data folder next to the test assembly.
    /// </summary>
    internal static string Data(string name) => Path.Combine(Path.GetDirectoryName(typeof(BuilderTests).Assembly.Location), "data", name);
    internal static XYZ P(double x, double y, double z) => new XYZ(x * Mm, y * Mm, z * Mm);
    /// <summary>
    /// Collects element instances only, skipping element types.
    /// </summary>
    internal static List<T> All<T>(Document d) where T : Element => new FilteredElementCollector(d).WhereElementIsNotElementType().OfType<T>().ToList();
    /// <summary>
    /// Compares within Revit's tolerance and shows both points when it fails.
    /// </summary>
    internal static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual), expected + " != " + actual);
    internal static List<string> TypeNames(Document d) => d.FamilyManager.Types.Cast<FamilyType>().Select(t => t.Name).ToList();
    /// <summary>A session of its own, so no other test's active document is built into.</summary>
    internal static UIApplication NewApp() => new UIApplication(new Application());

    /// <summary>
    /// Creates the folder if needed (an existing one is kept) and returns its full path.
    /// </summary>
    private string Out(string name) => Directory.CreateDirectory(Path.Combine(addin.Folder, name)).FullName;

    /// <summary>A copy of a data file with more creation options.</summary>
    private string Variant(string name, params string[] options)
    {
        string text = File.ReadAllText(Data(name));
        // Finds the end of the opening MetaDocument tag, the first '>' after "<MetaDocument", so
        // the options go in as its first children.
        int at = text.IndexOf('>', text.IndexOf("<MetaDocument")) + 1;
        // Each "key=value" becomes an Option element, e.g. "RollBackOnError=true" gives <Option
        // key="RollBackOnError" value="true"/>.
        text = text.Insert(at, string.Concat(options.Select(o => string.Format("<Option key=\"{0}\" value=\"{1}\"/>", o.Split('=')[0], o.Split('=')[1]))));
        // A fresh folder keeps the data file's name, so the built family is named as for the
        // original file, while variants cannot overwrite each other.
        string path = Path.Combine(Out(Guid.NewGuid().ToString("N")), name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>Presses Load PS3 with these "name=value" arguments in place of the ribbon's, as the engine hands a slot's arguments to its command.</summary>
    private unsafe void LoadPS3(UIApplication ui, params string[] arguments)
    {
        // The engine's slots hang on the manager's native adapter pointer (Mono's reflection can't read pointer fields).
        var read = new DynamicMethod("adapter", typeof(IntPtr), new[] { typeof(GuiManager) }, typeof(GuiManager), true);
        // The emitted method reads the manager's private adapter field; skipVisibility, the last
        // constructor argument, allows the non-public access.
        ILGenerator il = read.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, typeof(GuiManager).GetField("adapter", BindingFlags.NonPublic | BindingFlags.Instance));
        il.Emit(OpCodes.Ret);
        // The field is used as a pointer to a 64-bit value holding a GCHandle.
        long* adapter = (long*)(IntPtr)read.Invoke(null, new object[] { GuiManager.Instance() });
        // The handle's target is a dictionary of slots; the command's slot is the entry under key
        // 1.
        object slot = ((IDictionary)GCHandle.FromIntPtr((IntPtr)(*adapter)).Target)[1];
        var slotArguments = (Dictionary<string, string>)slot.GetType().GetField("Arguments").GetValue(slot);
        // A copy of the ribbon's arguments, put back in finally.
        var ribbon = new Dictionary<string, string>(slotArguments);
        slotArguments.Clear();
        // Each argument is split at its first '=' only, so values such as paths may contain
        // further '=' characters.
        foreach (string a in arguments) slotArguments[a.Split('=')[0]] = a.Substring(a.IndexOf('=') + 1);
        // The finally also runs when the press throws, as the missing DWG test expects, so later
        // presses see the ribbon's arguments.
        try { Host.Press(addin.Controlled, ui, "LoadPS3"); }
        finally { slotArguments.Clear(); foreach (var a in ribbon) slotArguments[a.Key] = a.Value; }
    }

    /// <summary>The solid and the void of Part.xml's plate, merged in one combination.</summary>
    internal static List<GenericForm> PlateBodies(Document d) => Assert.Single(All<GeomCombination>(d)).AllMembers.Cast<GenericForm>().ToList();

    [Fact]
    public void LoadPS3_Drawing2DRoot_DrawsLineCircleArcInFigureFrame_AndGoesOnAfterAFailedCurve()
    {
        string folder = Out("drawing");
        UIApplication ui = NewApp();
        LoadPS3(ui, "Path=" + Data("Drawing.xml"), "TargetFolder=" + folder);
        // The family file takes the source file's name with .rfa in the target folder.
        Document doc = ui.Application.OpenDocumentFile(Path.Combine(folder, "Drawing.rfa"));
        List<Curve> curves = All<CurveElement>(doc).Select(c => c.GeometryCurve).ToList();
        // Three curves exist although the drawing holds one that fails, so building went on past
        // it.
        Assert.Equal(3, curves.Count);
        Line line = Assert.Single(curves.OfType<Line>());
        Near(P(100, 0, 0), line.GetEndPoint(0));
        Near(P(100, 50, 0), line.GetEndPoint(1));
        // Sorted by radius: the 20 mm arc is centred at (100, 0), and the 30 mm arc runs from
        // (100, 30) to (70, 0), both in millimetres.
        List<Arc> arcs = curves.OfType<Arc>().OrderBy(a => a.Radius).ToList();
        Assert.Equal(20 * Mm, arcs[0].Radius, 9);
        Near(P(100, 0, 0), arcs[0].Center);
        Assert.Equal(30 * Mm, arcs[1].Radius, 9);
        Near(P(100, 30, 0), arcs[1].GetEndPoint(0));
        Near(P(70, 0, 0), arcs[1].GetEndPoint(1));
        // The drawing's type D1 was created in the family.
        Assert.Contains("D1", TypeNames(doc));
    }

    [Fact]
    public void LoadPS3_DwgFile_IsImportedIntoAFamily_MissingSourceThrows()
    {
        string folder = Out("dwg"), dwg = Path.Combine(folder, "Outline.dwg");
        File.WriteAllText(dwg, "stand-in drawing");
        UIApplication ui = NewApp();
        // Without a TargetFolder the family is written next to the source file, as Outline.rfa.
        LoadPS3(ui, "Path=" + dwg);
        Document doc = ui.Application.OpenDocumentFile(Path.Combine(folder, "Outline.rfa"));
        Assert.Equal("Outline.dwg", Assert.Single(All<ImportInstance>(doc)).Name);
        // A missing source makes the press throw FileNotFoundException out of the command.
        Assert.Throws<FileNotFoundException>(() => LoadPS3(ui, "Path=" + Path.Combine(folder, "missing.dwg")));
    }

    [Fact]
    public void LoadPS3_PlainPart_BuildsPlateWithSolidVoidMaterialPlaneTypeAndConnector()
    {
        string folder = Out("single");
        UIApplication ui = NewApp();
        // Family and Type set the family file's name and the type's name.
        LoadPS3(ui, "Path=" + Data("Part.xml"), "TargetFolder=" + folder, "Family=Plate", "Type=P200");
        Document doc = ui.Application.OpenDocumentFile(Path.Combine(folder, "Plate.rfa"));
        List<GenericForm> bodies = PlateBodies(doc);
        // The first body is the solid, the second the void.
        Assert.Equal(new[] { true, false }, bodies.Select(b => b.IsSolid));
        // Part x=200, Position option z=50.
        Near(P(150, -50, 50), bodies[0].get_BoundingBox(null).Min);
        // The plate spans x 150 to 250 around the part's x of 200, y -50 to 50, and z 50 to 70, 20
        // mm thick above the z=50 position.
        Near(P(250, 50, 70), bodies[0].get_BoundingBox(null).Max);
        Near(P(190, -10, 50), bodies[1].get_BoundingBox(null).Min);
        var material = (Material)doc.GetElement(bodies[0].get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
        Assert.Equal("TestSteel", material.Name);
        // The void carries no material.
        Assert.Equal(ElementId.InvalidElementId, bodies[1].get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
        // The Top reference plane is placed at the plate's top face, 70 mm.
        Assert.Equal(70 * Mm, All<ReferencePlane>(doc).Single(p => p.Name == "Top").GetPlane().Origin.Z, 9);
        Assert.Contains("P200", TypeNames(doc));
        // One connector, at the top centre (0, 0, 70).
        Near(P(0, 0, 70), Assert.Single(All<ConnectorElement>(doc)).Origin);
    }

    [Fact]
    public void Switches_UseAndBuildTurnOffBoundingBoxPlanContentSymbolsAndConnectors()
    {
        // Each call builds into a new session and folder; set changes the builder's switches
        // before Construct.
        Func<Action<SingleVariantFamilyDocumentBuilder>, Document> build = set =>
        {
            var builder = new SingleVariantFamilyDocumentBuilder(NewApp()) { SourcePath = Data("Part.xml"), TargetFolder = Out(Guid.NewGuid().ToString("N")) };
            set(builder);
            return builder.Construct();
        };
        // All four switches off in one builder; the defaults in the other.
        Document on = build(b => { }), off = build(b => { b.UseBoundingBoxIn2D = b.UseContentIn2D = b.BuildSymbols = b.BuildConnectors = false; });
        // A plan box is an extrusion shown in top and bottom views but not in front or back views.
        Func<Document, int> planBoxes = d => All<Extrusion>(d).Count(e => e.GetVisibility().IsShownInTopBottom && !e.GetVisibility().IsShownInFrontBack);
        Assert.Equal(new[] { 1, 0 }, new[] { planBoxes(on), planBoxes(off) });
        // Whether the plate's solid shows in plan follows UseContentIn2D.
        Assert.Equal(new[] { true, false }, new[] { PlateBodies(on)[0].GetVisibility().IsShownInTopBottom, PlateBodies(off)[0].GetVisibility().IsShownInTopBottom });
        // BuildSymbols controls whether the type P100 is created.
        Assert.Equal(new[] { true, false }, new[] { TypeNames(on).Contains("P100"), TypeNames(off).Contains("P100") });
        // BuildConnectors controls whether the connector is created.
        Assert.Equal(new[] { 1, 0 }, new[] { All<ConnectorElement>(on).Count, All<ConnectorElement>(off).Count });
    }

    [Fact]
    public void RollBackOnError_RemovesAFailedPart_ElseKeepsWhatWasBuilt()
    {
        // UseBoundingBoxIn2D is off so no plan box extrusion is built and only the part's own
        // extrusions are counted.
        Func<string, Document> build = path => new SingleVariantFamilyDocumentBuilder(NewApp()) { SourcePath = path, TargetFolder = Out(Guid.NewGuid().ToString("N")), UseBoundingBoxIn2D = false }.Construct();
        // Cap.xml's FOEFEAT names a missing SAT file, so its part has an error.
        Assert.Single(All<Extrusion>(build(Data("Cap.xml"))));
        // With RollBackOnError set, the extrusion of the failed part is removed as well.
        Assert.Empty(All<Extrusion>(build(Variant("Cap.xml", "RollBackOnError=true"))));
    }

    /// <summary>
    /// Records each overridden build step by name before running the base step; unsafe because
    /// every step takes the native document pointer.
    /// </summary>
    private sealed unsafe class RecordingBuilder : SingleVariantFamilyDocumentBuilder
    {
        public readonly List<string> Steps = new List<string>();
        public RecordingBuilder(UIApplication app) : base(app) { }
        protected override StaticDocumentContext CreateCreationContext(m3dDocumentC* d) { Steps.Add("Context"); return base.CreateCreationContext(d); }
        protected override void CreateTargetDocument(StaticDocumentContext c, m3dDocumentC* d) { Steps.Add("Target"); base.CreateTargetDocument(c, d); }
        protected override void ConfigureReferencePlanes(StaticDocumentContext c, m3dDocumentC* d) { Steps.Add("Planes"); base.ConfigureReferencePlanes(c, d); }
        protected override void ConfigureAttachmentPlane(StaticDocumentContext c, m3dDocumentC* d) { Steps.Add("Attachment"); base.ConfigureAttachmentPlane(c, d); }
        protected override void CalculateContentPosition(StaticDocumentContext c, m3dDocumentC* d) { Steps.Add("Position"); base.CalculateContentPosition(c, d); }
        protected override void CreateContents(StaticDocumentContext c, m3dDocumentC* d) { Steps.Add("Contents"); base.CreateContents(c, d); }
    }

    [Fact]
    public void Steps_RunInTheOrderStaticDocumentBuilderDeclares()
    {
        var builder = new RecordingBuilder(NewApp()) { SourcePath = Data("Part.xml"), TargetFolder = Out("steps") };
        builder.Construct();
        // Construct calls the six steps once each, in this order.
        Assert.Equal(new[] { "Context", "Target", "Planes", "Attachment", "Position", "Contents" }, builder.Steps);
    }

    [Fact]
    public void Hierarchical_BuildsContentSubFamilyPlacedAtPosition()
    {
        string folder = Out("hierarchical");
        // Hierarchical=1 builds the content as a family of its own, named after the target family
        // plus " Content", and places it in the target family.
        Document doc = new SingleVariantFamilyDocumentBuilder(NewApp()) { SourcePath = Variant("Part.xml", "Hierarchical=1"), TargetFamily = "Hier", TargetFolder = folder }.Construct();
        // The geometry combination lives in the sub-family, not in the outer document.
        Assert.Empty(All<GeomCombination>(doc));
        FamilyInstance instance = Assert.Single(All<FamilyInstance>(doc));
        Assert.Equal("Hier Content", instance.Symbol.Family.Name);
        // The instance carries the z=50 position, so inside the sub-family the plate's minimum z
        // is 0 instead of 50.
        Near(P(0, 0, 50), instance.GetTransform().Origin);
        Near(P(150, -50, 0), PlateBodies(doc.EditFamily(instance.Symbol.Family))[0].get_BoundingBox(null).Min);
        // Both the content family and the outer family are saved in the target folder.
        Assert.True(File.Exists(Path.Combine(folder, "Hier Content.rfa")));
        Assert.True(File.Exists(Path.Combine(folder, "Hier.rfa")));
    }

    [Fact]
    public void LoadPS3_ProjectTemplateOption_PlacesPartFamilyAtPositionInTheActiveProject()
    {
        string folder = Out("project");
        UIApplication ui = NewApp();
        Document active = ui.Application.NewProjectDocument(UnitSystem.Metric);
        // With ProjectTemplate set, the part's family is placed in the active project, so a metric
        // project is made active first.
        ui.Activate(active);
        LoadPS3(ui, "Path=" + Variant("Part.xml", "ProjectTemplate=Metric.rte"), "TargetFolder=" + folder);
        FamilyInstance instance = Assert.Single(All<FamilyInstance>(active));
        // With no Family or Type arguments the family and type take the names Part and P100.
        Assert.Equal(new[] { "Part", "P100" }, new[] { instance.Symbol.Family.Name, instance.Symbol.Name });
        Near(P(0, 0, 50), instance.GetTransform().Origin);
        Near(P(150, -50, 0), PlateBodies(active.EditFamily(instance.Symbol.Family))[0].get_BoundingBox(null).Min);
        Assert.True(File.Exists(Path.Combine(folder, "Part.rfa")));
    }

    [Fact]
    public void LoadPS3_ConfigurationOption_BuildsAConfiguratorOfTheContentWithItsSymbolAttributeAndConfiguration()
    {
        string folder = Out("configurator");
        UIApplication ui = NewApp();
        LoadPS3(ui, "Path=" + Data("Cap.xml"), "TargetFolder=" + folder, "Family=Configurator");
        Document doc = ui.Application.OpenDocumentFile(Path.Combine(folder, "Configurator.rfa"));
        FamilyInstance cap = Assert.Single(All<FamilyInstance>(doc));
        Assert.Equal("Cap", cap.Symbol.Family.Name);
        FamilyManager manager = doc.FamilyManager;
        // The family parameter CAP drives the cap instance's visibility.
        Assert.Same(manager.get_Parameter("CAP"), manager.GetAssociatedFamilyParameter(cap.get_Parameter(BuiltInParameter.IS_VISIBLE_PARAM)));
        FamilyType withCap = manager.Types.Cast<FamilyType>().Single(t => t.Name == "WithCap");
        // The configuration WithCap shows the cap (CAP = 1) and holds the MAKER attribute Acme.
        Assert.Equal(1, withCap.AsInteger(manager.get_Parameter("CAP")));
        Assert.Equal("Acme", withCap.AsString(manager.get_Parameter("MAKER")));
    }

    [Fact]
    public void Configurator_PlacesEachContent_EachConfigurationTypeShowsItsSymbolsAndHoldsOnlyItsAttributes()
    {
        var builder = new ConfiguratorDocumentBuilder(NewApp()) { SourcePath = Data("Cap.xml"), TargetFamily = "Configurator", TargetFolder = Out("configurations") };
        // One instance is placed per input file; SourcePath alone does not add Cap.xml as a
        // content.
        builder.InputFilePaths.Add(Data("Cap.xml"));
        builder.InputFilePaths.Add(Data("Part.xml"));
        Document doc = builder.Construct();
        Assert.Equal(new[] { "Cap", "Part" }, All<FamilyInstance>(doc).Select(i => i.Symbol.Family.Name).OrderBy(n => n));
        FamilyManager manager = doc.FamilyManager;
        // Each content gets a visibility parameter named after its symbol, P100 for the plate and
        // CAP for the cap, beside the attribute MAKER.
        FamilyParameter plate = manager.get_Parameter("P100"), cap = manager.get_Parameter("CAP"), maker = manager.get_Parameter("MAKER");
        FamilyType[] types = manager.Types.Cast<FamilyType>().ToArray();
        FamilyType withCap = types.Single(t => t.Name == "WithCap"), plateOnly = types.Single(t => t.Name == "P100");
        // Each configuration type shows only its own symbol: P100 shows the plate, WithCap the
        // cap.
        Assert.Equal(new int?[] { 1, 0, 0, 1 }, new[] { plateOnly.AsInteger(plate), plateOnly.AsInteger(cap), withCap.AsInteger(plate), withCap.AsInteger(cap) });
        // MAKER is filled only in the configuration that declares it and is empty in P100.
        Assert.Equal(new[] { "Acme", "" }, new[] { withCap.AsString(maker), plateOnly.AsString(maker) });
        // The configurator has one connector, classified as SupplyHydronic.
        Assert.Equal((int)PipeSystemType.SupplyHydronic, Assert.Single(All<ConnectorElement>(doc)).get_Parameter(BuiltInParameter.RBS_PIPE_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM).AsInteger());
    }

    [Fact]
    public void Connectors_TakeClassSystemAndValuesFromTheirConnectorType_OthersArePipes_AnUnknownDesignationFails()
    {
        Func<string, Document> build = path => new SingleVariantFamilyDocumentBuilder(NewApp()) { SourcePath = path, TargetFolder = Out(Guid.NewGuid().ToString("N")) }.Construct();
        List<ConnectorElement> c = All<ConnectorElement>(build(Data("Connectors.xml")));
        Assert.Equal("DomainPipe DomainHvac DomainElectrical DomainPipe", string.Join(" ", c.Select(e => e.Domain)));
        // Rounded to nine decimals so exact comparisons survive unit conversion.
        Func<int, BuiltInParameter, double> value = (i, p) => Math.Round(c[i].get_Parameter(p).AsDouble(), 9);
        // The fourth connector has no connector type of its own for its class and is built as a
        // pipe with system OtherPipe.
        Assert.Equal(new double[] { (int)PipeSystemType.ReturnHydronic, (int)FlowDirectionType.Out, (int)DuctSystemType.ExhaustAir, (int)ElectricalSystemType.PowerCircuit, (int)PipeSystemType.OtherPipe },
            new[] { value(0, BuiltInParameter.RBS_PIPE_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM), value(0, BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM), value(1, BuiltInParameter.RBS_DUCT_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM), value(2, BuiltInParameter.RBS_ELEC_CIRCUIT_TYPE), value(3, BuiltInParameter.RBS_PIPE_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM) });
        // Sizes convert from millimetres to feet and 230 V to internal voltage units: a 40 mm
        // pipe, a 200 × 100 mm duct, and a 15 mm pipe.
        Assert.Equal(new[] { 40 * Mm, 200 * Mm, 100 * Mm, UnitUtils.ConvertToInternalUnits(230, UnitTypeId.Volts), 15 * Mm }.Select(x => Math.Round(x, 9)),
            new[] { value(0, BuiltInParameter.CONNECTOR_DIAMETER), value(1, BuiltInParameter.CONNECTOR_WIDTH), value(1, BuiltInParameter.CONNECTOR_HEIGHT), value(2, BuiltInParameter.RBS_ELEC_VOLTAGE), value(3, BuiltInParameter.CONNECTOR_DIAMETER) });

        string unknown = Path.Combine(Out(Guid.NewGuid().ToString("N")), "Unknown.xml");
        // Every "Return" in the file becomes "Steam", a pipe designation with no PipeSystemType,
        // so building throws.
        File.WriteAllText(unknown, File.ReadAllText(Data("Connectors.xml")).Replace("Return", "Steam"));
        Assert.StartsWith("Type Conversion From PipeConnectorDesignation To PipeSystemType Failed", Assert.Throws<Exception>(() => build(unknown)).Message);
    }
}

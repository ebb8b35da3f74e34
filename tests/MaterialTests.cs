using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Rentadex.BelriTia.Revit;
using Xunit;
using static BuilderTests;

// Part merging, face painting and material values, on documents built by the add-in's own classes.
[Collection("Addin")]
public class MaterialTests
{
    private readonly AddinFixture addin;

    public MaterialTests(AddinFixture fixture) { addin = fixture; }

    private static T Modify<T>(Document doc, System.Func<T> change)
    {
        var transaction = new Transaction(doc, "Test");
        transaction.Start();
        T result = change();
        Assert.Equal(TransactionStatus.Committed, transaction.Commit());
        return result;
    }

    private static GenericForm Box(Document doc, XYZ min, double size, bool solid) =>
        Modify(doc, () => { Extrusion e = new CuboidBuilder(doc) { Position = Transform.CreateTranslation(min), Extents = new XYZ(size, size, size) }.Construct(); e.IsSolid = solid; return (GenericForm)e; });

    private static IEnumerable<Element> Members(Element e) => e is GeomCombination c ? c.AllMembers.Cast<Element>().SelectMany(Members) : new[] { e };

    [Fact]
    public void Merge_CutsEveryVoidIntoOneCombination_DisjointJoinIsNoErrorOfThePart()
    {
        Document doc = new Application().NewFamilyDocument("Metric Generic Model.rft");
        var context = new StaticDocumentContext { ContentDocument = doc };
        context.NewPart();
        GenericForm solid = Box(doc, P(0, 0, 0), 100 * Mm, true), hole1 = Box(doc, P(10, 10, 0), 20 * Mm, false), hole2 = Box(doc, P(60, 60, 0), 20 * Mm, false);
        foreach (GenericForm body in new[] { solid, hole1, hole2 }) context.AddBody(body);
        context.Merge();
        GeomCombination top = Assert.Single(All<GeomCombination>(doc), c => c.Combination == null);
        Assert.Equal(new Element[] { solid, hole1, hole2 }, Members(top));
        Assert.Equal(0, context.Errors);

        // A void away from the solid: the join's disjoint warning is dropped and the merge is kept.
        context.NewPart();
        GenericForm far = Box(doc, P(0, 0, 0), 10 * Mm, true), away = Box(doc, P(500, 0, 0), 10 * Mm, false);
        context.AddBody(far);
        context.AddBody(away);
        context.Merge();
        Assert.Equal(new Element[] { far, away }, Members(Assert.Single(All<GeomCombination>(doc), c => c.Combination == null && c != top)));
        Assert.Equal(0, context.Errors);

        // A disjoint-join error rolls the change back without counting as an error of the part.
        var part = new StaticPartData(context, doc);
        var transaction = new Transaction(doc, "Join");
        transaction.SetFailureHandlingOptions(transaction.GetFailureHandlingOptions().SetFailuresPreprocessor(new StaticPartDataFailuresPreprocessor(part)));
        transaction.Start();
        doc.PostFailure(new FailureMessage(BuiltInFailures.JoinElementsFailures.JoiningDisjoint));
        Assert.Equal(TransactionStatus.RolledBack, transaction.Commit());
        Assert.Equal(0, part.Errors);
    }

    [Fact]
    public void Applicator_PaintsTheFaceTheRayFindsAtThePoint_NothingOffTheSurface()
    {
        Document doc = new SingleVariantFamilyDocumentBuilder(NewApp()) { SourcePath = Data("Part.xml"), UseBoundingBoxIn2D = false, BuildConnectors = false }.Construct();
        GeomCombination plate = Assert.Single(All<GeomCombination>(doc));
        Material paint = Modify(doc, () => (Material)doc.GetElement(Material.Create(doc, "Paint")));
        List<Face> faces = plate.get_Geometry(new Options { ComputeReferences = true }).OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()).ToList();
        var applicator = new SurfaceMaterialApplicator(doc, paint);

        applicator.Execute(P(200, 30, 71), XYZ.BasisZ);
        Assert.DoesNotContain(faces, f => doc.IsPainted(plate.Id, f));

        XYZ onTop = P(200, 30, 70);
        applicator.Execute(onTop, XYZ.BasisZ);
        Face painted = Assert.Single(faces, f => doc.IsPainted(plate.Id, f));
        Assert.Equal(0.0, painted.Project(onTop).Distance, 9);
        Assert.Equal(paint.Id, doc.GetPaintedMaterial(plate.Id, painted));
    }

    [Fact]
    public void Apply_WritesEachMatClassValueThroughItsSetterAndConverter()
    {
        Document doc = new Application().NewFamilyDocument("Metric Generic Model.rft");
        Material material = Modify(doc, () => (Material)doc.GetElement(Material.Create(doc, "Alloy")));
        PropertySetElement structural = Modify(doc, () => PropertySetElement.Create(doc, new StructuralAsset("Alloy", StructuralAssetClass.Metal)));
        PropertySetElement thermal = MaterialUtils.CreateThermalAssetElement(doc, "Alloy", "Solid");
        var desc = new MaterialDesc("Alloy");
        foreach (string value in new[] { "DESCRIPTION=Alloy plate", "TRANSPARENCY=30", "DENSITY=7850", "YOUNG_MODULUS=210000", "THERMAL_CONDUCTIVITY=50", "SPECIFIC_HEAT=460" })
            desc.Parameters.Add(new MaterialParameterValue(value.Split('=')[0], value.Split('=')[1]));

        MaterialParameters.Apply(new MaterialContext(material, structural, thermal), desc);

        Assert.Equal("Alloy plate", material.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION).AsString());
        Assert.Equal(30, material.Transparency);
        Assert.Equal(UnitUtils.ConvertToInternalUnits(7850, UnitTypeId.KilogramsPerCubicMeter), structural.GetStructuralAsset().Density, 9);
        Assert.Equal(UnitUtils.ConvertToInternalUnits(210000, UnitTypeId.Megapascals), structural.GetStructuralAsset().YoungModulus1, 6);
        Assert.Equal(UnitUtils.ConvertToInternalUnits(50, UnitTypeId.WattsPerMeterKelvin), thermal.GetThermalAsset().ThermalConductivity, 9);
        Assert.Equal(UnitUtils.ConvertToInternalUnits(460, UnitTypeId.JoulesPerKilogramDegreeCelsius), thermal.GetThermalAsset().SpecificHeat, 9);
    }
}

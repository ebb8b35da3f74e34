/*
 * Drives the add-in's scripting proxies against real Revit documents: a family with one box and
 * two types, and a project holding one placed instance of it. Scripting supplies the shared UI
 * application, the scripting root read from the running plugin, and helpers that build those
 * documents. ApiThreadTest binds the UI application as the current context, so proxy calls run
 * directly on the test thread, and unbinds it on dispose. The tests cover attribute names, values
 * and codes, write-back into types and symbols, fallbacks with the error kept on the root helper,
 * calls marshalled from another thread, and selection callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;

namespace Rentadex.BelriTia.Tests
{
    /// <summary>
    /// The scripting root of the add-in AddinFixture starts, and the documents the tests read: a family
    /// with a 1 x 1 x 2 ft box and the types T1 and T2 (T2 current).
    /// </summary>
    public static class Scripting
    {
        /// <summary>
        /// A single UI application is shared by every helper and test here, and each new document
        /// is created through it.
        /// </summary>
        public static readonly UIApplication UI = new UIApplication(new Application());
        /// <summary>
        /// Reads the root from the plugin singleton's non-public scriptingRoot field by reflection.
        /// If that field or instance is missing, the static initializer throws and every use of
        /// Scripting fails.
        /// </summary>
        public static readonly ScriptingRootProxy Root = (ScriptingRootProxy)typeof(RevitPluginNet).GetField("scriptingRoot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RevitPluginNet.Instance());

        /// <summary>
        /// Commits without checking the status. The using block disposes the transaction, which
        /// rolls it back if change throws before Commit.
        /// </summary>
        public static void Modify(Document doc, Action change)
        {
            using (Transaction t = new Transaction(doc, "test"))
            {
                t.Start();
                change();
                t.Commit();
            }
        }

        public static Document NewFamily()
        {
            Document doc = UI.Application.NewFamilyDocument("");
            Modify(doc, () =>
            {
                // The corners of a 1 x 1 ft square on the XY plane. Extruded 2 ft, they give the
                // MaxZ of 2.0, and the MinX of 5.0 once the instance is placed at x 5.
                XYZ[] p = { XYZ.Zero, new XYZ(1, 0, 0), new XYZ(1, 1, 0), new XYZ(0, 1, 0) };
                CurveArray profile = new CurveArray();
                for (int i = 0; i < 4; i++) profile.Append(Line.CreateBound(p[i], p[(i + 1) % 4]));
                CurveArrArray profiles = new CurveArrArray();
                profiles.Append(profile);
                doc.FamilyCreate.NewExtrusion(true, profiles, SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero)), 2.0);
                doc.FamilyManager.NewType("T1");
                doc.FamilyManager.NewType("T2");
            });
            return doc;
        }

        public static ModelDefinitionProxy Family(Document doc)
        {
            // Wraps the document in a document proxy and returns its root model definition, which
            // the tests cast to FamilyProxy.
            return new RevitDocumentProxy(Root, doc).GetRootModelDefinition();
        }

        /// <summary>The family loaded into a new project, one instance of T1 placed at (5, 0, 0).</summary>
        public static FamilyInstance PlaceInstance(Document family)
        {
            Document project = UI.Application.NewProjectDocument(UnitSystem.Metric);
            // Loads the family document into the new project and returns the family element as it
            // exists there.
            Family loaded = family.LoadFamily(project);
            FamilySymbol symbol = loaded.GetFamilySymbolIds().Select(id => (FamilySymbol)project.GetElement(id)).Single(s => s.Name == "T1");
            FamilyInstance instance = null;
            Modify(project, () =>
            {
                // A family symbol must be active before Revit places an instance of it.
                symbol.Activate();
                instance = project.Create.NewFamilyInstance(new XYZ(5, 0, 0), symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            });
            return instance;
        }

        public static AttributeProxy Attribute(IEnumerable<AttributeProxy> attributes, string name)
        {
            // Single throws if the name is absent or appears more than once, which keeps each
            // lookup exact.
            return attributes.Single(a => a.GetName() == name);
        }
    }

    /// <summary>Runs on Revit's API thread, as a command or external event does.</summary>
    public abstract class ApiThreadTest : IDisposable
    {
        protected readonly AddinFixture addin;

        protected ApiThreadTest(AddinFixture _addin)
        {
            addin = _addin;
            // Binding the UI application makes proxy calls on this thread run in place instead of
            // being queued as external events.
            ApplicationContext.BindContext(Scripting.UI, false);
        }

        public void Dispose()
        {
            // Unbinds on dispose, so whatever runs next starts without a bound context.
            ApplicationContext.BindContext(null, false);
        }
    }

    [Collection("Addin")]
    public class ProxyTests : ApiThreadTest
    {
        /// <summary>
        /// The helper belongs to the shared static root, so its Error persists between calls. Each
        /// test reads Error straight after the call that should have set it.
        /// </summary>
        private readonly InvokeHelper helper = Scripting.Root.Helper;

        public ProxyTests(AddinFixture addin) : base(addin)
        {
        }

        [Fact]
        public void FamilyDocument_ShowsAttributesTypesAndValues_AndWritesOneBack()
        {
            Document doc = Scripting.NewFamily();
            ModelDefinitionProxy family = Scripting.Family(doc);
            // A family opened as its own document is not embedded; the same family loaded into a
            // project is.
            Assert.False(((FamilyProxy)family).IsEmbedded());
            // A new family shows exactly these four attributes, in this order, before any are
            // added.
            Assert.Equal(new[] { "Category", "PartType", "Base Offset", "Top Offset" }, family.GetAttributes().Select(a => a.GetName()));
            Assert.Equal(doc.OwnerFamily.FamilyCategory.Name, family.GetAttributes()[0].GetValue());

            // AddAttribute returns the new attribute, and its value read back is the default 2.5.
            Assert.Equal(2.5, family.AddAttribute("Width", 1, 3, 2.5, null).GetValue());
            Assert.Equal(new[] { "T1", "T2" }, family.GetRepresentations().Select(r => r.GetName()));
            Assert.Equal("T2", family.GetDefaultRepresentationName());
            ModelRepresentationProxy t1 = family.GetRepresentationByName("T1");
            Assert.Equal(family.GetName(), t1.GetOwner().GetName());
            AttributeProxy width = Scripting.Attribute(t1.GetAttributes(), "Width");
            // The default went only to the current type T2, so T1's Width reads null until it is
            // written.
            Assert.Null(width.GetValue());

            // A return of 0 marks success, and the text "4.25" is parsed into the numeric
            // parameter of T1 only.
            Assert.Equal(0, width.SetValue("4.25"));
            FamilyParameter parameter = doc.FamilyManager.get_Parameter("Width");
            FamilyType[] types = doc.FamilyManager.Types.Cast<FamilyType>().ToArray();
            Assert.Equal(4.25, types.Single(t => t.Name == "T1").AsDouble(parameter));
            Assert.Equal(2.5, types.Single(t => t.Name == "T2").AsDouble(parameter));
            // MaxZ comes from the box geometry: 2.0 ft, the extrusion height.
            Assert.Equal(2.0, Scripting.Attribute(t1.GetAttributes(), "MaxZ").GetValue());
        }

        [Fact]
        public void ProjectDocument_ShowsLoadedTypesAndPlacedInstances_AndWritesOneBack()
        {
            Document doc = Scripting.NewFamily();
            Scripting.Family(doc).AddAttribute("Label", 1, 5, "two", null);
            FamilyInstance instance = Scripting.PlaceInstance(doc);
            Document project = instance.Document;

            ModelDefinitionProxy family = new RevitDocumentProxy(Scripting.Root, project).GetModelDefinitionByName(instance.Symbol.Family.Name);
            Assert.True(((FamilyProxy)family).IsEmbedded());
            // Sorted, so the check does not depend on the order in which the project lists the
            // symbols.
            Assert.Equal(new[] { "T1", "T2" }, family.GetRepresentations().Select(r => r.GetName()).OrderBy(n => n));
            // Only T1 was placed, so T2 has no components.
            Assert.Empty(family.GetRepresentationByName("T2").GetComponents());
            ModelRepresentationProxy t1 = family.GetRepresentationByName("T1");
            Assert.Equal(2, t1.GetRepresentationType());
            FamilyInstanceProxy placed = Assert.Single(t1.GetComponents());
            Assert.Equal(instance.Id, placed.RevitFamilyInstance.Id);
            // MinX 5.0 is the placement x of 5 plus the box's minimum x of 0; MaxZ is the 2 ft
            // height.
            Assert.Equal(5.0, Scripting.Attribute(placed.GetAttributes(), "MinX").GetValue());
            Assert.Equal(2.0, Scripting.Attribute(placed.GetAttributes(), "MaxZ").GetValue());

            AttributeProxy label = Scripting.Attribute(t1.GetAttributes(), "Label");
            // Writing through the T1 representation in the project changes the loaded symbol's
            // parameter.
            Assert.Equal(0, label.SetValue("one"));
            Assert.Equal("one", instance.Symbol.LookupParameter("Label").AsString());
        }

        [Fact]
        public void AttributeCodes_FollowTheStorageType_AndReadOnlyIsClass33()
        {
            Document doc = Scripting.NewFamily();
            ModelDefinitionProxy family = Scripting.Family(doc);
            // Each accepted code is reported back as the attribute type, and the second argument,
            // 1, as the attribute class.
            foreach (int type in new[] { 2, 3, 5 })
            {
                AttributeProxy added = family.AddAttribute("A" + type, 1, type, null, null);
                Assert.Equal(new[] { type, 1 }, new[] { added.GetAttributeType(), added.GetAttributeClass() });
                Assert.False(added.IsReadOnly());
            }
            // Codes 4 and 9 are refused: AddAttribute returns null and leaves an ArgumentException
            // on the helper.
            foreach (int type in new[] { 4, 9 })
            {
                Assert.Null(family.AddAttribute("B" + type, 1, type, null, null));
                Assert.IsType<ArgumentException>(helper.Error);
            }

            // Giving A3 a formula makes it read-only. It then reports class 33 with type 3, like
            // the built-in MaxX.
            Scripting.Modify(doc, () => doc.FamilyManager.SetFormula(doc.FamilyManager.get_Parameter("A3"), "1 + 1"));
            IEnumerable<AttributeProxy> attributes = family.GetRepresentationByName("T1").GetAttributes();
            foreach (AttributeProxy readOnly in new[] { Scripting.Attribute(attributes, "A3"), Scripting.Attribute(attributes, "MaxX") })
            {
                Assert.Equal(new[] { 3, 33 }, new[] { readOnly.GetAttributeType(), readOnly.GetAttributeClass() });
                Assert.True(readOnly.IsReadOnly());
            }
        }

        [Fact]
        public void ErrorPaths_ReturnTheFallback_AndKeepTheError()
        {
            Document doc = Scripting.NewFamily();
            ModelDefinitionProxy family = Scripting.Family(doc);
            AttributeProxy count = family.AddAttribute("Count", 1, 2, 7, null);
            // A failed write returns -1, keeps the FormatException on the helper, and leaves the
            // value at 7.
            Assert.Equal(-1, count.SetValue("seven"));
            Assert.IsType<FormatException>(helper.Error);
            Assert.Equal(7, count.GetValue());
            // A default that cannot be parsed fails the add, and the check below shows that no
            // parameter named Size was left behind.
            Assert.Null(family.AddAttribute("Size", 1, 2, "seven", null));
            Assert.Null(doc.FamilyManager.get_Parameter("Size"));

            // The formula makes Count read-only, so even a well-typed write fails, with ReadOnly
            // in the message.
            Scripting.Modify(doc, () => doc.FamilyManager.SetFormula(doc.FamilyManager.get_Parameter("Count"), "3"));
            Assert.Equal(-1, count.SetValue(8));
            Assert.Contains("ReadOnly", helper.Error.Message);

            FamilyInstance instance = Scripting.PlaceInstance(doc);
            ModelDefinitionProxy loaded = new RevitDocumentProxy(Scripting.Root, instance.Document).GetModelDefinitionByName(instance.Symbol.Family.Name);
            // A family loaded into a project refuses new attributes and leaves an
            // InvalidOperationException on the helper.
            Assert.Null(loaded.AddAttribute("Other", 1, 5, "x", null));
            Assert.IsType<InvalidOperationException>(helper.Error);

            ModelRepresentationProxy t1 = loaded.GetRepresentationByName("T1");
            // Deleting the symbol behind T1 makes its representation proxy report itself invalid.
            Scripting.Modify(instance.Document, () => instance.Document.Delete(instance.Symbol.Id));
            Assert.False(t1.IsValid());
        }

        // Issue 24, items 3 and 18: a value the parameter does not take, and a transaction that cannot
        // start, each throw their own error.
        [Fact]
        public void TypedParameterValue_ThrowsWhatItCannotSet()
        {
            Document doc = Scripting.NewFamily();
            Scripting.Family(doc).AddAttribute("Count", 1, 2, 7, null);
            FamilyInstance instance = Scripting.PlaceInstance(doc);
            Parameter count = instance.Symbol.LookupParameter("Count");
            // With no transaction open, "seven" cannot go into the integer Count parameter, and
            // the call throws ArgumentException instead of returning a fallback.
            Assert.Throws<ArgumentException>(() => RevitParameterUtils.SetTypedParameterValue(instance.Document, count, "seven"));
            // Holds a transaction open around the call, so the setter's own transaction cannot
            // start and the error names the open transaction.
            using (Transaction open = new Transaction(instance.Document, "open"))
            {
                open.Start();
                Assert.Contains("another transaction is open", Assert.ThrowsAny<Exception>(() => RevitParameterUtils.SetTypedParameterValue(instance.Document, count, "8")).Message);
            }
        }

        [Fact]
        public void CallsFromAnotherThread_RunOnTheApiThread_AndRethrowItsErrors()
        {
            Document doc = Scripting.NewFamily();
            ModelDefinitionProxy family = Scripting.Family(doc);
            AttributeProxy width = family.AddAttribute("Width", 1, 3, 1.0, null);
            AttributeProxy count = family.AddAttribute("Count", 1, 2, 7, null);
            ModelRepresentationProxy t2 = family.GetRepresentationByName("T2");

            // Unbinding the context makes every proxy call from this thread go through an external
            // event to the pump thread below.
            ApplicationContext.BindContext(null, false);
            bool stop = false;
            int ran = 0;
            // Stands in for Revit's API thread: it runs pending external events every millisecond
            // and sums the counts RunPending returns.
            Thread api = new Thread(() => { while (!stop) { ran += ExternalEvent.RunPending(Scripting.UI); Thread.Sleep(1); } });
            api.Start();
            try
            {
                Assert.Equal("T2", t2.GetName());
                Assert.Equal(0, width.SetValue(9.5));
                // Unlike bound calls, which return a fallback, a marshalled call rethrows the
                // error on the caller's thread.
                Assert.Throws<FormatException>(() => count.SetValue("seven"));
                Assert.Equal(7, count.GetValue());
            }
            finally
            {
                // Stops and joins the pump before rebinding, and does so in finally, so a failed
                // assertion cannot leave the thread running or the context unbound.
                stop = true;
                api.Join();
                ApplicationContext.BindContext(Scripting.UI, false);
            }
            // Four proxy calls ran above (GetName, two SetValue and GetValue), one event each.
            Assert.Equal(4, ran);
            // The write went through T2, the current type, so CurrentType shows 9.5.
            Assert.Equal(9.5, doc.FamilyManager.CurrentType.AsDouble(doc.FamilyManager.get_Parameter("Width")));
        }

        [Fact]
        public void SelectionCallbacks_AnswerThePick_AndCancelWithoutASelection()
        {
            FamilyInstance instance = Scripting.PlaceInstance(Scripting.NewFamily());
            UIDocument ui = Scripting.UI.Activate(instance.Document);
            SelectionComponentQueryCallbackProxy component = new SelectionComponentQueryCallbackProxy(Scripting.Root);
            SelectionModelQueryCallbackProxy model = new SelectionModelQueryCallbackProxy(Scripting.Root);
            // An empty selection and a selection holding only the symbol both give nothing to
            // pick.
            foreach (List<ElementId> nothingToPick in new[] { new List<ElementId>(), new List<ElementId> { instance.Symbol.Id } })
            {
                ui.Selection.SetElementIds(nothingToPick);
                // With nothing to pick, the callback returns null and leaves Revit's
                // OperationCanceledException on the helper.
                Assert.Null(component.Execute(IntPtr.Zero, IntPtr.Zero));
                Assert.IsType<Autodesk.Revit.Exceptions.OperationCanceledException>(helper.Error);
            }

            ui.Selection.SetElementIds(new List<ElementId> { instance.Symbol.Id, instance.Id });
            // With the instance selected, the component callback answers with the instance id as
            // text and the model callback with its family name.
            Assert.Equal(instance.Id.ToString(), component.Execute(IntPtr.Zero, IntPtr.Zero));
            Assert.Equal(instance.Symbol.Family.Name, model.Execute(IntPtr.Zero, IntPtr.Zero));

            // Constructed before Instance() is read below; the object itself is not kept.
            new SelectionManagerProxy(Scripting.Root);
            SelectionProxy selection = Assert.Single(SelectionManagerProxy.Instance().GetSelection());
            Assert.Equal("T1", selection.GetContext().GetName());
            Assert.Equal(instance.Id, ((FamilyInstanceProxy)selection.GetObject()).RevitFamilyInstance.Id);
            // The project window reports the type of the placed instance, T1, as its active
            // representation.
            Assert.Equal("T1", new ProjectDocumentWindow(Scripting.Root, ui, ui.GetOpenUIViews()[0], ui.ActiveView).GetActiveRepresentation().GetName());
        }
    }
}

/*
 * Unit tests for the add-in's rule helpers, some run on fresh documents. They cover conversion of
 * unit symbols to and from Revit internal units, and registered conversions from catalog values to
 * Revit enums. They also cover the injector that creates implementors and derivers, and creation
 * options read from a meta document loaded through the engine module. Further tests check
 * connector and material option tables, builder transform, rotation and visibility helpers,
 * interactive and batch progress output, and the invoke helper that marshals calls onto the API
 * thread through external events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Rentadex.BelriTia.Revit;
using Xunit;
using RevitApp = Autodesk.Revit.ApplicationServices.Application;
using Fn = Rentadex.BelriTia.Revit.PipeConnectorFunction;
using PipeD = Rentadex.BelriTia.Revit.PipeConnectorDesignation;
using HvacD = Rentadex.BelriTia.Revit.HvacConnectorDesignation;

namespace RentadexBelriTia.Tests
{
    public class RulesUnitTests
    {
        [Fact]
        public void ConvertsCatalogValueToInternalFeetAndBack()
        {
            // 304.8 mm is one foot, Revit's internal length unit, and "MM" and "mm" convert alike.
            Assert.Equal(1.0, RevitUnitUtils.ConvertToInternalUnits("MM", 304.8), 9);
            Assert.Equal(304.8, RevitUnitUtils.ConvertFromInternalUnits("mm", 1.0), 9);
        }

        // Issues 11, 20: each symbol against a twin symbol of the same quantity; the old value fails.
        [Theory]
        [InlineData("µm", 500, "mm", 0.5)]
        [InlineData("weeks", 1, "hrs", 168)]
        [InlineData("dm3", 1, "cm3", 1000)]
        [InlineData("dm^3", 1, "cm^3", 1000)]
        [InlineData("N/mm^2", 1, "pa", 1e6)]
        [InlineData("m2/s", 1, "mm2/s", 1e6)]
        [InlineData("mw/m k", 1000, "w/m k", 1)]
        [InlineData("10^-3w/m k", 1000, "w/m k", 1)]
        [InlineData("mw/m2 k", 1000, "w/m2 k", 1)]
        [InlineData("10^-3w/m2 k", 1000, "w/m2 k", 1)]
        [InlineData("U/min", 60, "1/s", 1)]
        [InlineData("kg/(m*s^2)", 1000, "pa", 1000)]
        public void MendedSymbolConvertsLikeItsTwin(string symbol, double value, string twin, double twinValue)
        {
            // The twin's internal value is the reference. For example, 500 µm must convert like
            // 0.5 mm and then convert back to 500.
            double expected = RevitUnitUtils.ConvertToInternalUnits(twin, twinValue);
            Assert.Equal(expected, RevitUnitUtils.ConvertToInternalUnits(symbol, value), 6);
            Assert.Equal(value, RevitUnitUtils.ConvertFromInternalUnits(symbol, expected), 6);
        }

        [Theory]
        [InlineData("N/mm^2", "PipingPressure")]
        [InlineData("U/min", "Rotation")]
        [InlineData("parsec", "Number")]
        public void MatchesParameterTypeCaseInsensitively(string symbol, string expected)
        {
            // A symbol with no known quantity, such as parsec, maps to Number.
            Assert.Equal(expected, RevitUnitUtils.GetMatchingParameterType(symbol));
        }

        [Fact]
        public void UnknownSymbolKeepsValueAndNullSymbolThrows()
        {
            // An unknown symbol leaves the value unchanged in both directions, while a null symbol
            // throws NullReferenceException rather than an argument error.
            Assert.Equal(12.5, RevitUnitUtils.ConvertToInternalUnits("parsec", 12.5));
            Assert.Equal(12.5, RevitUnitUtils.ConvertFromInternalUnits("parsec", 12.5));
            Assert.Throws<NullReferenceException>(() => RevitUnitUtils.ConvertToInternalUnits(null, 1));
            Assert.Throws<NullReferenceException>(() => RevitUnitUtils.ConvertFromInternalUnits(null, 1));
            Assert.Throws<NullReferenceException>(() => RevitUnitUtils.GetMatchingParameterType(null));
        }
    }

    public class RulesTypeConversionTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the conversions are registered again
        /// before every test.
        /// </summary>
        public RulesTypeConversionTests()
        {
            // As RevitPluginNet registers them.
            TypeConversionUtils.AddTypeConversions(Injector.InstantiateImplementors<TypeConversion>());
        }

        [Fact]
        public void ConvertsTrimmedTextThroughRegisteredConversion()
        {
            Assert.True(TypeConversionUtils.Supports(typeof(string), typeof(double)));
            // The result comes back as text: "1.50" parses to a double and prints as "1.5".
            Assert.Equal("1.5", TypeConversionUtils.Convert(typeof(string), typeof(double), "1.50"));
            // A string to string conversion still trims surrounding whitespace.
            Assert.Equal("a b", TypeConversionUtils.Convert(typeof(string), typeof(string), " a b "));
        }

        [Theory]
        [InlineData(typeof(Fn), typeof(FlowDirectionType), "E", "In")]
        [InlineData(typeof(Fn), typeof(FlowDirectionType), "A", "Out")]
        [InlineData(typeof(Fn), typeof(FlowDirectionType), "B", "Bidirectional")]
        [InlineData(typeof(Fn), typeof(FlowDirectionType), "U", "Bidirectional")]
        [InlineData(typeof(PipeD), typeof(PipeSystemType), "System", "Fitting")]
        [InlineData(typeof(PipeD), typeof(PipeSystemType), "Supply", "SupplyHydronic")]
        [InlineData(typeof(PipeD), typeof(PipeSystemType), "Return", "ReturnHydronic")]
        [InlineData(typeof(PipeD), typeof(PipeSystemType), "Global", "OtherPipe")]
        [InlineData(typeof(HvacD), typeof(DuctSystemType), "System", "Fitting")]
        [InlineData(typeof(HvacD), typeof(DuctSystemType), "Supply", "SupplyAir")]
        [InlineData(typeof(HvacD), typeof(DuctSystemType), "Return", "ReturnAir")]
        [InlineData(typeof(HvacD), typeof(DuctSystemType), "Exhaust", "ExhaustAir")]
        [InlineData(typeof(HvacD), typeof(DuctSystemType), "Global", "OtherAir")]
        [InlineData(typeof(string), typeof(FlowDirectionType), "no such", "")]
        public void MapsCatalogEnumToRevitEnum(Type source, Type target, string value, string expected)
        {
            // The last row shows that a value with no mapping converts to an empty string instead
            // of throwing.
            Assert.Equal(expected, TypeConversionUtils.Convert(source, target, value));
        }

        [Theory]
        [InlineData(typeof(int), typeof(string), "1", "Int32 To String")]
        [InlineData(typeof(PipeConnectorFunction), typeof(FlowDirectionType), "e", "PipeConnectorFunction To FlowDirectionType")]
        [InlineData(typeof(string), typeof(int), "abc", "String To Int32")]
        [InlineData(typeof(string), typeof(bool), null, "String To Boolean")]
        public void FailedConversionNamesBothTypes(Type source, Type target, string value, string names)
        {
            // Throws<Exception> demands exactly System.Exception, not a subclass. Its message
            // starts with both type names followed by a newline, and a null input fails the same
            // way.
            var e = Assert.Throws<Exception>(() => TypeConversionUtils.Convert(source, target, value));
            Assert.StartsWith("Type Conversion From " + names + " Failed\n", e.Message);
        }
    }

    public class RulesInjectorTests
    {
        [Fact]
        public void InstantiatesEachConcreteImplementorOrDeriver()
        {
            // Distinct counts conversion classes, not instances, so 17 concrete TypeConversion
            // types must be found.
            Assert.Equal(17, Injector.InstantiateImplementors<TypeConversion>().Select(c => c.GetType()).Distinct().Count());

            var items = Injector.InstantiateDerivers<ProgressItem>();
            Assert.Equal(new[] { "BatchProgressItem", "InteractiveProgressItem" }, items.Select(i => i.GetType().Name).OrderBy(n => n));
            // The progress items are disposed so that nothing they opened outlives the test.
            foreach (var item in items) item.Dispose();

            using (var root = new ScriptingRootProxy(new UIControlledApplication(new UIApplication(new RevitApp()))))
            {
                var commands = Injector.InstantiateDerivers<Command, ScriptingRootProxy>(root);
                // An ordinal sort orders by character code, so the expected list reads in that
                // order.
                Assert.Equal(new[] { "BrowserNavigateCommand", "DisplayDocumentCommand", "LoadPS3Command", "PlaceDocumentCommand",
                    "ReplaceComponentsCommand", "ReplaceInstanceAttributeValuesCommand", "RevitCheckMasterLicenseCommandNet" },
                    commands.Select(c => c.GetType().Name).OrderBy(n => n, StringComparer.Ordinal));
                // Every command gets the root's own helper, passed in through the constructor
                // argument.
                Assert.All(commands, c => Assert.Same(root.Helper, c.Helper));
            }
        }
    }

    /// <summary>
    /// Unsafe because the engine hands back raw pointers to a native meta document.
    /// </summary>
    public unsafe class RulesConfigurationTests : IDisposable
    {
        private delegate mDocumentC* Load(string path);
        private delegate void Release(mDocumentC* doc);
        /// <summary>
        /// Binds a delegate to a non-public static method of the Module1 type in the
        /// ConfigurationUtils assembly. The delegate signature must match that method exactly, or
        /// CreateDelegate throws.
        /// </summary>
        private static T Engine<T>(string name) where T : Delegate => (T)Delegate.CreateDelegate(typeof(T),
            typeof(ConfigurationUtils).Assembly.GetType("Module1").GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic));
        /// <summary>
        /// Each test instance gets its own temp file, deleted in Dispose.
        /// </summary>
        private readonly string path = Path.GetTempFileName();
        private readonly mDocumentC* doc;

        public RulesConfigurationTests()
        {
            // Four options covering upper-case true, lower-case false, a number and text that is
            // not a number.
            File.WriteAllText(path, "<MetaDocument class='Part'><Option key='A' value='TRUE'/><Option key='B' value='false'/>" +
                "<Option key='C' value='42'/><Option key='D' value='abc'/></MetaDocument>");
            // The document is loaded once per test and released in Dispose, so the pointer never
            // outlives the file.
            doc = Engine<Load>("LoadMetaDocument")(path);
        }

        public void Dispose()
        {
            Engine<Release>("ReleaseMetaDocument")(doc);
            File.Delete(path);
        }

        [Theory]
        [InlineData("A", 1)]
        [InlineData("B", 0)]
        [InlineData("C", 42)]
        [InlineData("Missing", 7)]
        public void ReadsIntCreationOption(string key, int expected)
        {
            // TRUE reads as 1 and false as 0 whatever their case, 42 reads as a number, and a
            // missing key returns the default 7.
            Assert.Equal(expected, ConfigurationUtils.GetIntCreationOption(doc, key, 7));
        }

        [Fact]
        public void BadIntCreationOptionNamesKeyAndValue()
        {
            // Text that is not an integer is wrapped in an Exception naming the key, the target
            // type and the value, with the FormatException as its inner exception.
            var e = Assert.Throws<Exception>(() => ConfigurationUtils.GetIntCreationOption(doc, "D", 7));
            Assert.Equal("CreationOption Error. \nKey: D, \nType: System.Int32, \nValue: abc", e.Message);
            Assert.IsType<FormatException>(e.InnerException);
        }

        [Fact]
        public void GlobalOptionsDescribeConnectorsAndMaterials()
        {
            // The PIPE type lists its parameters in this order. FUNCTION is typed as the
            // PipeConnectorFunction enum, while DN stays plain text.
            var pipe = ConnectorTypes.CreateConnectorType("PIPE");
            Assert.Equal("Pipe", pipe.Class);
            Assert.Equal("Autodesk.Revit.DB.Plumbing.PipeSystemType", pipe.SystemType);
            Assert.Equal(new[] { "DESIGNATION", "FUNCTION", "DN" }, pipe.Parameters.Select(p => p.Variable));
            Assert.Equal("Rentadex.BelriTia.Revit.PipeConnectorFunction", pipe.Parameters[1].VariableType);
            Assert.Equal("System.String", pipe.Parameters[2].VariableType);
            // NONE is classed as Revit and carries no parameters.
            var none = ConnectorTypes.CreateConnectorType("NONE");
            Assert.Equal("Revit", none.Classification);
            Assert.Empty(none.Parameters);

            Assert.Equal(new[] { "DESCRIPTION", "MANUFACTURER", "TRANSPARENCY", "SHININESS", "DENSITY", "YOUNG_MODULUS", "THERMAL_CONDUCTIVITY", "SPECIFIC_HEAT" }, MaterialParameters.Names);
            var density = MaterialParameters.CreateParameter("DENSITY");
            // DENSITY maps to a Revit built-in parameter name and to the unit its value is
            // converted from.
            Assert.Equal("PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY", density.SystemName);
            Assert.Equal("KilogramsPerCubicMeter", density.ConverterArgument);
            Assert.Equal("Rentadex.BelriTia.Revit.MaterialIdentityValueConverter", MaterialParameters.CreateParameter("DESCRIPTION").Converter);
        }
    }

    public class RulesBuilderTests
    {
        /// <summary>
        /// Builder exposes the protected DocumentBuilder helpers for testing; Construct is never
        /// called here.
        /// </summary>
        private class Builder : DocumentBuilder
        {
            public Builder() : base(new UIApplication(new RevitApp())) { }
            public override Document Construct() => null;
            public ReferencePlane Find(Document d) => FindReferencePlane(d, XYZ.BasisZ);
            public string Encode(double rx, double ry) => EncodeRotation(rx, ry);
            /// <summary>
            /// ComposeTransform fills the transform through its ref argument, starting from null.
            /// </summary>
            public Transform Compose(XYZ translation, XYZ rotation) { Transform t = null; ComposeTransform(translation, rotation, ref t); return t; }
            public void Decompose(Transform t, ref XYZ translation, ref XYZ rotation) => DecomposeTransform(t, ref translation, ref rotation);
        }

        [Theory]
        [InlineData("", 0xffff)]
        [InlineData("Fine", 0x7fff)]
        [InlineData("Coarse", 0xdfff)]
        [InlineData("TopBottom", 0xfffb)]
        [InlineData("LeftRight", 0xffef)]
        [InlineData("Medium,FrontBack", 0xbff7)]
        public void VisibilityMaskClearsBitOfEachHiddenSetting(string hidden, int expected)
        {
            // A new Visibility shows everything, giving 0xffff, and each hidden setting clears one
            // bit. For example, Medium and FrontBack clear bits 14 and 3, giving 0xbff7.
            var v = new Visibility();
            // The property is set by name, so each listed name must match a VisibleIn property
            // exactly, or GetProperty returns null.
            foreach (var name in hidden.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                typeof(Visibility).GetProperty("VisibleIn" + name).SetValue(v, false);
            Assert.Equal(expected, v.Mask());
        }

        [Theory]
        [InlineData(10, 20, 30, 10, 20, 30)]
        [InlineData(20, 90, 30, 0, 90, 10)]
        [InlineData(20, -90, 30, 0, -90, 50)]
        public void DecomposeInvertsCompose(double rx, double ry, double rz, double ex, double ey, double ez)
        {
            var b = new Builder();
            var origin = new XYZ(1, 2, 3);
            // Angles are given in degrees and converted to the radians the builder works in.
            var t = b.Compose(origin, new XYZ(rx, ry, rz).Multiply(Math.PI / 180));
            XYZ translation = null, rotation = null;
            b.Decompose(t, ref translation, ref rotation);
            Assert.True(translation.IsAlmostEqualTo(origin));
            // At y ±90° the expected x is folded into z: 30 − 20 = 10 at +90° and 30 + 20 = 50 at
            // −90°, so only the other rows come back unchanged.
            Assert.True(rotation.Multiply(180 / Math.PI).IsAlmostEqualTo(new XYZ(ex, ey, ez), 1e-6));
            var back = b.Compose(translation, rotation);
            // The angles may differ from the input, so only the rebuilt axes are compared; the
            // translation was checked above.
            Assert.True(back.BasisX.IsAlmostEqualTo(t.BasisX) && back.BasisY.IsAlmostEqualTo(t.BasisY) && back.BasisZ.IsAlmostEqualTo(t.BasisZ));
        }

        [Theory]
        [InlineData(Math.PI / 2, 0, "X90Y0")]
        [InlineData(-Math.PI / 4, 3.15, "X-45Y180")]
        public void EncodesRotationAsRoundedDegrees(double rx, double ry, string expected)
        {
            // Radians are turned into degrees and rounded. 3.15 rad is about 180.48°, which rounds
            // to 180, and −π/4 becomes −45.
            Assert.Equal(expected, new Builder().Encode(rx, ry));
        }

        [Fact]
        public void FindsHorizontalReferencePlaneThroughOrigin()
        {
            var doc = new RevitApp().NewFamilyDocument("");
            var builder = new Builder();
            // Each reference plane is created in its own committed transaction so that Find sees
            // it.
            ReferencePlane Add(XYZ a, XYZ b, XYZ cut)
            {
                var tr = new Transaction(doc, "plane");
                tr.Start();
                var p = doc.FamilyCreate.NewReferencePlane(a, b, cut, null);
                tr.Commit();
                return p;
            }
            Add(new XYZ(-1, 0, 1), new XYZ(1, 0, 1), XYZ.BasisY); // horizontal, 1 ft up
            Add(new XYZ(-1, 0, 0), new XYZ(1, 0, 0.1), XYZ.BasisY); // tilted
            // The only planes so far are 1 ft above the origin or tilted, so no plane is found.
            Assert.Null(builder.Find(doc));
            var below = Add(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), XYZ.BasisY); // normal -Z
            // A plane through the origin is found even though its normal is −Z, so either normal
            // direction is accepted.
            Assert.Same(below, builder.Find(doc));
        }

        // null: no entry for the connector; "-": an entry without CONNECTOR_DIAMETER.
        [Theory]
        [InlineData("50", "50", true, true)]
        [InlineData("50", "50.0", true, false)]
        [InlineData("50", null, true, false)]
        [InlineData("50", "-", true, false)]
        [InlineData(null, "50", true, true)]
        [InlineData("50", "50", false, false)]
        public void ComparesConnectorFamilyDiameters(string left, string right, bool withElements, bool expected)
        {
            var doc = new RevitApp().NewFamilyDocument("");
            // Builds one side of the comparison. withElements adds a pipe connector element, and
            // diameter null adds no entry. "-" adds an entry under another name, so no
            // CONNECTOR_DIAMETER is present.
            ConnectorFamilyContent Content(string diameter)
            {
                var c = new ConnectorFamilyContent();
                if (withElements)
                {
                    var tr = new Transaction(doc, "connector");
                    tr.Start();
                    c.ConnectorElement = ConnectorElement.CreatePipeConnector(doc, PipeSystemType.OtherPipe, null);
                    tr.Commit();
                }
                if (diameter == null) return c;
                var desc = new ConnectorDesc("C1", null, "i", null, false);
                desc.Parameters.Add(new ConnectorParameterValue { Name = diameter == "-" ? "OTHER" : "CONNECTOR_DIAMETER", Value = diameter });
                c.ParameterValues["C1"] = desc;
                return c;
            }
            var builder = new ConfiguratorDocumentBuilder(new UIApplication(new RevitApp()));
            var compare = typeof(ConfiguratorDocumentBuilder).GetMethod("CompareConnectorFamilyDiameters", BindingFlags.Instance | BindingFlags.NonPublic);
            // The comparer is private and is called by reflection. The rows show that "50" and
            // "50.0" do not match, a missing diameter on the left still matches, and neither side
            // matches without connector elements.
            Assert.Equal(expected, compare.Invoke(builder, new object[] { Content(left), Content(right) }));
        }
    }

    public class RulesProgressTests
    {
        /// <summary>
        /// Captures console output while the action runs and restores the old writer in finally. It
        /// also drops carriage returns, so the expectations can use \n only.
        /// </summary>
        private static string Console_(Action action)
        {
            TextWriter old = Console.Out, w = new StringWriter();
            Console.SetOut(w);
            try { action(); } finally { Console.SetOut(old); }
            return w.ToString().Replace("\r", "");
        }

        [Fact]
        public void InteractiveItemReportsProgressToEngine()
        {
            string text = Console_(() =>
            {
                using (var item = ProgressManager.CreateProgressItem())
                {
                    item.SetMessage("Loading");
                    item.SetRange(0, 4);
                    item.SetPosition(1);
                }
            });
            // Position 1 in the range 0 to 4 is reported as 25%, and disposing the item prints
            // closed.
            Assert.Equal("Progress: Loading\nProgress: range 0 to 4\nProgress: 1 of 0 to 4 (25%)\nProgress: closed\n", text);
        }

        [Fact]
        public void BatchStatesNestAndRestore()
        {
            // Batch mode must start off, or the expected restore at the end would prove nothing.
            Assert.False(ProgressManager.BatchMode);
            using (new ProgressBatchState(true))
            {
                // An inner state of false overrides the outer true, so an interactive item is
                // created inside it.
                using (new ProgressBatchState(false))
                    using (var inner = ProgressManager.CreateProgressItem())
                        Assert.IsType<InteractiveProgressItem>(inner);
                var listener = new TextWriterTraceListener(new StringWriter());
                Trace.Listeners.Add(listener);
                try
                {
                    // Once the inner state is disposed, batch mode is true again. The item writes
                    // nothing to the console and reports through Trace instead.
                    string text = Console_(() => { using (var item = ProgressManager.CreateProgressItem()) item.SetMessage("quiet"); });
                    Assert.Equal("", text);
                    listener.Flush();
                    Assert.Contains("Batch progress: quiet", listener.Writer.ToString());
                }
                finally { Trace.Listeners.Remove(listener); }
            }
            // Disposing the outer state restores the mode to what it was before.
            Assert.False(ProgressManager.BatchMode);
        }
    }

    public class RulesInvokeTests
    {
        /// <summary>
        /// A ContextObject with its own helper, so each test starts with a fresh external event and
        /// no shared error.
        /// </summary>
        public class Target : ContextObject
        {
            public Target() : base(new InvokeHelper()) { }
            public UIApplication Seen;
            public int SeenThread;
            /// <summary>
            /// Records the bound UI application and the thread it ran on, so the test can check
            /// where and how the call ran.
            /// </summary>
            public int Twice(int a) { Seen = RevitUIApplication; SeenThread = Thread.CurrentThread.ManagedThreadId; return 2 * a; }
            /// <summary>
            /// Reports failure by storing an error on the helper and returning null, not by
            /// throwing.
            /// </summary>
            public string Fail() { Helper.Error = new InvalidOperationException("boom"); return null; }
            public string Throw() => throw new InvalidOperationException("thrown");
            public int Sum(int a, int b, int c) => a + b + c;
        }

        /// <summary>
        /// Runs the call on a pool thread while this thread runs pending external events, acting as
        /// Revit's API thread. It gives up after 10 seconds. Exceptions escaping RunPending are
        /// collected only when a list is given, and otherwise they propagate and fail the test.
        /// </summary>
        private static Task<T> RunOnApiThread<T>(UIApplication app, Func<T> call, List<Exception> apiErrors = null)
        {
            var worker = Task.Run(call);
            for (var sw = Stopwatch.StartNew(); !worker.IsCompleted && sw.Elapsed < TimeSpan.FromSeconds(10);)
            {
                try { ExternalEvent.RunPending(app); }
                catch (Exception e) when (apiErrors != null) { apiErrors.Add(e); }
                Thread.Sleep(5);
            }
            Assert.True(worker.IsCompleted, "the call never returned");
            return worker;
        }

        [Fact]
        public void InvokeRunsMethodOnApiThreadWithBoundContext()
        {
            var app = new UIApplication(new RevitApp());
            var target = new Target();
            // No context is bound on the test thread, so calls must be marshalled.
            Assert.True(target.Helper.InvokeRequired);
            var worker = RunOnApiThread(app, () => target.Helper.Invoke<int, int>(target, "Twice", 21));
            Assert.Equal(42, worker.Result);
            Assert.Same(app, target.Seen);
            // The thread id matches the pumping test thread, not the worker, so the method ran on
            // the API thread.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, target.SeenThread);
            // The context bound for the call is unbound again afterwards.
            Assert.Null(ApplicationContext.UIContext);
        }

        [Fact]
        public void InvokeRethrowsStoredErrorAndReleasesCallerOnThrow()
        {
            var app = new UIApplication(new RevitApp());
            var target = new Target();
            var failed = RunOnApiThread(app, () => target.Helper.Invoke<string>(target, "Fail"));
            // The stored error is rethrown to the caller and reaches the task wrapped in an
            // AggregateException.
            var e = Assert.IsType<InvalidOperationException>(failed.Exception.InnerException);
            Assert.Equal("boom", e.Message);
            // Rethrowing clears the error, so the helper no longer reports one.
            Assert.False(target.Helper.HasError);

            // Issue 24, item 1: the method's own exception reaches the caller, not Revit.
            var apiErrors = new List<Exception>();
            var thrown = RunOnApiThread(app, () => target.Helper.Invoke<string>(target, "Throw"), apiErrors);
            Assert.Equal("thrown", Assert.IsType<InvalidOperationException>(thrown.Exception.InnerException).Message);
            // The thrown exception went back to the caller only; nothing escaped RunPending.
            Assert.Empty(apiErrors);
            Assert.Null(ApplicationContext.UIContext);
        }

        // Issue 24: an error left from an earlier call is not thrown by the next one; a request Revit
        // refuses throws at once instead of waiting for ever (item 4).
        [Fact]
        public void InvokeForgetsAnEarlierError_AndThrowsWhenTheRequestIsRefused()
        {
            var app = new UIApplication(new RevitApp());
            var target = new Target();
            // An error left from earlier is set before the call, and Sum must still return 1 + 2 +
            // 3 = 6.
            target.Helper.Error = new InvalidOperationException("earlier");
            Assert.Equal(6, RunOnApiThread(app, () => target.Helper.Invoke<int, int, int, int>(target, "Sum", 1, 2, 3)).Result);

            ((ExternalEvent)typeof(InvokeHelper).GetField("m_event", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target.Helper)).Dispose();
            // The external event was disposed just above through its non-public field. The raise
            // is therefore refused, and the call fails with Denied in the message instead of
            // waiting.
            var refused = RunOnApiThread(app, () => target.Helper.Invoke<int, int>(target, "Twice", 21));
            Assert.Contains("Denied", Assert.IsType<InvalidOperationException>(refused.Exception.InnerException).Message);
        }
    }
}

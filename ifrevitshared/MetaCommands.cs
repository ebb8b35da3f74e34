/*
 * Executors that turn nodes of a native meta tree into Revit geometry; each registers with the
 * engine under a class key when constructed. For each node the engine calls Execute with a reader,
 * the node and a data pointer. The data pointer is a GCHandle to a managed DrawingContext. The
 * helpers read named node values as text, millimetres or degrees and convert them to Revit's
 * internal units and radians. Drawing and figure nodes push their frame onto the context, run
 * their children and pop it again. The leaf builders each create one curve, hand it to the context
 * and record any failure as an error. DrawingFailuresPreprocessor reports a transaction's failures
 * into the same context.
 */
using System;
using System.Windows.Media;
using System.Runtime.Remoting.Lifetime;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI;
using autogen_dotnet_wrapper.Proxies;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;
  using Transform = Autodesk.Revit.DB.Transform;

  public abstract partial class MetaComExecutor
  {
    /// <summary>
    /// Set by the constructor to the adapter the engine created for this executor.
    /// </summary>
    protected unsafe MetaComAdapter* adapter;

    public unsafe MetaComAdapter* Adapter
    { 
      get { return adapter; } 
    }

    public RevitPluginNet Addin
    {
      get { return RevitPluginNet.Instance(); }
    }

    /// <summary>
    /// reader and node identify the tree node being run; data is passed on unchanged to
    /// ExecuteChildren.
    /// </summary>
    abstract public unsafe void Execute(metaReaderC* reader, metaTreePtrT* node, void* data);
  }

  public partial class MetaCom2DDrawingBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DDrawingBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Drawing2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DFigureBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DFigureBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Figure2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DLineBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DLineBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Line2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DCircleBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DCircleBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Circle2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DArcBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DArcBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Arc2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DEllipseBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DEllipseBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Ellipse2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DEllipseArcBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DEllipseArcBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.EllipseArc2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaCom2DIntCrvBuilder : MetaComExecutor
  {
    unsafe public MetaCom2DIntCrvBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.IntCrv2DKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class DrawingFailuresPreprocessor : IFailuresPreprocessor
  {
    /// <summary>
    /// The context that receives the text of every failure.
    /// </summary>
    private DrawingContext target;

    public DrawingFailuresPreprocessor(DrawingContext _target)
    {
      target = _target;
    }
  }

  // Node values read by the executors (lengths in millimetres, angles in degrees):
  //   Drawing2D, Figure2D: x, y, angle (frame of the children); Line2D: x1, y1, x2, y2; Circle2D: cx, cy, r;
  //   Arc2D: cx, cy, r, start, end; Ellipse2D: cx, cy, rx, ry, angle; EllipseArc2D: cx, cy, rx, ry, angle, start, end;
  //   IntCrv2D: points ("x,y;x,y;...", interpolated). 3D values: see MetaStatic.cs.
  public abstract partial class MetaComExecutor
  {
    /// <summary>
    /// Registers this executor with the engine for the class key.
    /// </summary>
    protected unsafe MetaComExecutor(string classKey)
    {
      adapter = Module1.CreateMetaComAdapter(this, classKey);
    }

    protected static unsafe string Text(metaReaderC* reader, metaTreePtrT* node, string name, string defaultValue)
    {
      return Module1.GetValue(reader, node, name) ?? defaultValue;
    }

    protected static unsafe double Number(metaReaderC* reader, metaTreePtrT* node, string name, double defaultValue)
    {
      string value = Module1.GetValue(reader, node, name);
      // Parsed with the invariant culture, so "1.5" gives 1.5 while "1,5" throws FormatException.
      return value == null ? defaultValue : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    protected static unsafe double Length(metaReaderC* reader, metaTreePtrT* node, string name)
    {
      // A missing value gives 0; otherwise millimetres become feet, so 304.8 becomes 1.0.
      return UnitUtils.ConvertToInternalUnits(Number(reader, node, name, 0.0), UnitTypeId.Millimeters);
    }

    protected static unsafe double Angle(metaReaderC* reader, metaTreePtrT* node, string name, double defaultValue)
    {
      // Degrees to radians: 90 gives about 1.5708.
      return Number(reader, node, name, defaultValue) * Math.PI / 180.0;
    }

    /// <summary>
    /// Reads "x,y[,z];x,y[,z];..." in millimetres.
    /// </summary>
    protected static unsafe System.Collections.Generic.List<XYZ> Points(metaReaderC* reader, metaTreePtrT* node, string name)
    {
      var points = new System.Collections.Generic.List<XYZ>();
      // Empty entries are skipped, so "0,0;100,0;" gives two points, the second at about 0.328
      // feet on X.
      foreach (string point in Text(reader, node, name, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
      {
        double[] c = Array.ConvertAll(point.Split(','), v => UnitUtils.ConvertToInternalUnits(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture), UnitTypeId.Millimeters));
        // A point without a third coordinate lies at Z 0; a point with a single coordinate throws
        // IndexOutOfRangeException.
        points.Add(new XYZ(c[0], c[1], c.Length > 2 ? c[2] : 0.0));
      }
      return points;
    }

    /// <summary>
    /// The 2D frame of a node: moved by x, y and turned by angle about Z.
    /// </summary>
    protected static unsafe Transform Frame2D(metaReaderC* reader, metaTreePtrT* node)
    {
      // The rotation applies before the translation. With x 1000, y 0 and angle 90, the local
      // point (100, 0) mm lands at (1000, 100) mm.
      return Transform.CreateTranslation(new XYZ(Length(reader, node, "x"), Length(reader, node, "y"), 0.0)).Multiply(Transform.CreateRotation(XYZ.BasisZ, Angle(reader, node, "angle", 0.0)));
    }

    /// <summary>
    /// The managed context a builder passed as data.
    /// </summary>
    protected static unsafe T Context<T>(void* data) where T : class
    {
      // The handle behind data must still be allocated, and a target of another type throws
      // InvalidCastException.
      return (T)System.Runtime.InteropServices.GCHandle.FromIntPtr((IntPtr)data).Target;
    }

    /// <summary>
    /// Draws a curve given in the node's frame, recording a failure as an error of the drawing.
    /// </summary>
    protected static void Draw(DrawingContext context, Func<Curve> curve)
    {
      // The curve is built inside the try, so a creation error such as a too-short line is
      // recorded as well, not only a failure of context.Draw.
      try { context.Draw(curve()); }
      catch (Exception ex) { context.AddError(ex.Message); }
    }
  }

  public partial class MetaCom2DDrawingBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      DrawingContext context = Context<DrawingContext>(data);
      // The node's frame is composed onto the frame of the enclosing node, so nested frames add
      // up.
      Transform frame = context.CurrentFrame.Multiply(Frame2D(reader, node));
      context.PushFrame(frame);
      // The sketch plane spans the frame's X and Y axes through its origin; creating it needs an
      // open transaction in the target document.
      context.PushDrawPlane(SketchPlane.Create(context.TargetDocument, Plane.CreateByOriginAndBasis(frame.Origin, frame.BasisX, frame.BasisY)));
      // The pops run in reverse push order inside finally, so a failing child leaves the context's
      // stacks as they were.
      try { Module1.ExecuteChildren(reader, node, data); }
      finally { context.PopDrawPlane(); context.PopFrame(); }
    }
  }

  public partial class MetaCom2DFigureBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      DrawingContext context = Context<DrawingContext>(data);
      // Unlike a drawing, a figure pushes only a frame, so its curves stay on the enclosing
      // drawing's plane.
      context.PushFrame(context.CurrentFrame.Multiply(Frame2D(reader, node)));
      try { Module1.ExecuteChildren(reader, node, data); }
      finally { context.PopFrame(); }
    }
  }

  public partial class MetaCom2DLineBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      XYZ start = new XYZ(Length(reader, node, "x1"), Length(reader, node, "y1"), 0.0);
      XYZ end = new XYZ(Length(reader, node, "x2"), Length(reader, node, "y2"), 0.0);
      // Equal end points make Line.CreateBound throw, and Draw records that as an error.
      Draw(Context<DrawingContext>(data), () => Line.CreateBound(start, end));
    }
  }

  public partial class MetaCom2DCircleBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      XYZ center = new XYZ(Length(reader, node, "cx"), Length(reader, node, "cy"), 0.0);
      double radius = Length(reader, node, "r");
      // A full circle from 0 to 2π radians, measured from local X toward local Y.
      Draw(Context<DrawingContext>(data), () => Arc.Create(center, radius, 0.0, 2.0 * Math.PI, XYZ.BasisX, XYZ.BasisY));
    }
  }

  public partial class MetaCom2DArcBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      XYZ center = new XYZ(Length(reader, node, "cx"), Length(reader, node, "cy"), 0.0);
      double radius = Length(reader, node, "r");
      // Missing angles default to a full turn, from 0 to 360 degrees.
      double start = Angle(reader, node, "start", 0.0), end = Angle(reader, node, "end", 360.0);
      Draw(Context<DrawingContext>(data), () => Arc.Create(center, radius, start, end, XYZ.BasisX, XYZ.BasisY));
    }
  }

  public partial class MetaCom2DEllipseBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      XYZ center = new XYZ(Length(reader, node, "cx"), Length(reader, node, "cy"), 0.0);
      double rx = Length(reader, node, "rx"), ry = Length(reader, node, "ry"), angle = Angle(reader, node, "angle", 0.0);
      XYZ xAxis = new XYZ(Math.Cos(angle), Math.Sin(angle), 0.0);
      // The minor axis is Z crossed with the major axis. An angle of 90 degrees gives major axis
      // (0, 1, 0) and minor axis (-1, 0, 0).
      Draw(Context<DrawingContext>(data), () => Ellipse.CreateCurve(center, rx, ry, xAxis, XYZ.BasisZ.CrossProduct(xAxis), 0.0, 2.0 * Math.PI));
    }
  }

  public partial class MetaCom2DEllipseArcBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      XYZ center = new XYZ(Length(reader, node, "cx"), Length(reader, node, "cy"), 0.0);
      double rx = Length(reader, node, "rx"), ry = Length(reader, node, "ry"), angle = Angle(reader, node, "angle", 0.0);
      double start = Angle(reader, node, "start", 0.0), end = Angle(reader, node, "end", 360.0);
      XYZ xAxis = new XYZ(Math.Cos(angle), Math.Sin(angle), 0.0);
      // Uses the same axes as a full ellipse, limited to the parameter range from start to end.
      Draw(Context<DrawingContext>(data), () => Ellipse.CreateCurve(center, rx, ry, xAxis, XYZ.BasisZ.CrossProduct(xAxis), start, end));
    }
  }

  public partial class MetaCom2DIntCrvBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      // The points are read outside Draw, so a malformed list throws to the caller and is not
      // recorded.
      var points = Points(reader, node, "points");
      // The spline is open and passes through the points in their order.
      Draw(Context<DrawingContext>(data), () => HermiteSpline.Create(points, false));
    }
  }

  public partial class DrawingFailuresPreprocessor
  {
    /// <summary>
    /// Records every failure's text on the drawing context, drops the warnings and rolls back when errors remain.
    /// </summary>
    public FailureProcessingResult PreprocessFailures(FailuresAccessor accessor)
    {
      // Warnings are recorded too, before they are deleted.
      foreach (FailureMessageAccessor message in accessor.GetFailureMessages())
        target.AddError(message.GetDescriptionText());
      accessor.DeleteAllWarnings();
      // Only messages left after the warnings are gone count. Two warnings and no error give
      // Continue; one error gives ProceedWithRollBack.
      return accessor.GetFailureMessages().Count > 0 ? FailureProcessingResult.ProceedWithRollBack : FailureProcessingResult.Continue;
    }
  }
}

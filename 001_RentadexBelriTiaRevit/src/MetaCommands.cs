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

  public abstract partial class MetaComExecutor
  {
    /// <summary>
    /// Native adapter pointer; this class only hands it out through Adapter.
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
    /// Called with native reader and tree-node pointers; they must stay valid for the whole call.
    /// </summary>
    abstract public unsafe void Execute(metaReaderC* reader, metaTreePtrT* node, void* data);
  }

  public partial class MetaCom2DDrawingBuilder : MetaComExecutor
  {
    /// <summary>
    /// The class key comes from a native string that is converted to a managed string before the
    /// base constructor runs.
    /// </summary>
    unsafe public MetaCom2DDrawingBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.Drawing2DKey()))
    {
      // Keeps the object reachable until the constructor ends while native interop calls are in
      // flight.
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
    /// The drawing context this failure preprocessor works on.
    /// </summary>
    private DrawingContext target;

    public DrawingFailuresPreprocessor(DrawingContext _target)
    {
      target = _target;
    }
  }
}

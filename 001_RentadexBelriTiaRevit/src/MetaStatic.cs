using System;

using Autodesk.Revit.DB;

using autogen_dotnet_wrapper.Proxies;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;

  /// <summary>
  /// Shared base for builders that make static models; adds nothing beyond passing the class key
  /// through.
  /// </summary>
  public abstract class MetaComStaticModelBuilder : MetaComExecutor
  {
    public MetaComStaticModelBuilder(string classKey)
      : base(classKey)
    { }
  }

  public partial class MetaComStaticAssemblyBuilder : MetaComStaticModelBuilder
  {
    unsafe public MetaComStaticAssemblyBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.AssemblyKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaComStaticPartBuilder : MetaComStaticModelBuilder
  {
    unsafe public MetaComStaticPartBuilder()
      : base(RevitMarshalUtils.ComStringToString(MetaClassKeys.PartKey()))
    {
      GC.KeepAlive(this);
    }
  }

  public partial class MetaComStaticPartItemsBuilder : MetaComExecutor
  {
    /// <summary>
    /// Literal class key; it must match the key used in the catalog data tree.
    /// </summary>
    public MetaComStaticPartItemsBuilder()
      : base("ITEMS")
    { }
  }

  public partial class MetaComStaticPlaneBuilder : MetaComExecutor
  {
    public MetaComStaticPlaneBuilder()
      : base("PLANE")
    { }
  }

  public partial class MetaComStaticSketchBuilder : MetaComExecutor
  {
    public MetaComStaticSketchBuilder()
      : base("SKETCH")
    { }
  }

  /// <summary>
  /// Shared base for body builders (base, cut, sweep, import), each set apart by its class key.
  /// </summary>
  public abstract class MetaComStaticBodyBuilder : MetaComExecutor
  {
    public MetaComStaticBodyBuilder(string classKey)
      : base(classKey)
    { }
  }

  public partial class MetaComStaticBaseBuilder : MetaComStaticBodyBuilder
  {
    public MetaComStaticBaseBuilder()
      : base("BASE")
    { }
  }

  public partial class MetaComStaticCutBuilder : MetaComStaticBodyBuilder
  {
    public MetaComStaticCutBuilder()
      : base("CUT")
    { }
  }

  public partial class MetaComStaticSweepBuilder : MetaComStaticBodyBuilder
  {
    public MetaComStaticSweepBuilder()
      : base("SWEEP")
    { }
  }

  public partial class MetaComStaticImportBuilder : MetaComStaticBodyBuilder
  {
    /// <summary>
    /// The key for imported geometry is given as it stands; it must match the catalog data exactly.
    /// </summary>
    public MetaComStaticImportBuilder()
      : base("FOEFEAT")
    { }
  }
}

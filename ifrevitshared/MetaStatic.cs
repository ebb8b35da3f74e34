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

    /// <summary>
    /// Extrudes the node's profile (its points, else one loop per SKETCH child) by its height, in its frame within the member.
    /// </summary>
    protected unsafe void Extrude(metaReaderC* reader, metaTreePtrT* node, void* data, bool isVoid)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform frame = context.MemberTransform.Multiply(Position(context, reader, node));
      SketchBuilder sketch = new SketchBuilder(frame, 0.0);
      if (Module1.GetValue(reader, node, "points") != null)
      {
        sketch.AddPolygon(Points(reader, node, "points"));
      }
      for (int i = 0; i < Module1.GetChildCount(reader, node); ++i)
      {
        metaTreePtrT* child = Module1.GetChild(reader, node, i);
        if (Module1.GetClassKey(reader, child) == "SKETCH")
        {
          sketch.AddPolygon(Points(reader, child, "points"));
        }
      }
      double height = Length(reader, node, "height");
      Modify(context, isVoid ? "CUT" : "BASE", () => context.AddBody(Shape(context, new ExtrusionBuilder(context.ContentDocument) { Position = frame, Profile = sketch.Sketch, Length = height, IsVoid = isVoid }.Construct())));
    }

    /// <summary>
    /// Gives a new body the content's visibility and, when solid, the part's material.
    /// </summary>
    protected static GenericForm Shape(StaticDocumentContext context, GenericForm body)
    {
      body.SetVisibility(context.ContentVisibility.Native());
      if (body.IsSolid && context.PartMaterial != null)
      {
        body.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).Set(context.PartMaterial.Id);
      }
      return body;
    }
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

  // Node values read by the 3D executors (lengths in millimetres, angles in degrees; x, y, z, rx, ry, rz is a
  // position through DocumentBuilder.ComposeTransform, relative to the enclosing Assembly/Part):
  //   Assembly: x..rz; Part: material (+ values named as MaterialParameters.Names, e.g. DESCRIPTION), x..rz, name (a label);
  //   ITEMS: children only; PLANE: name, x..rz (plane = local XY), axis (X|Y|Z|A = content reference/attachment),
  //   direction (ReferenceDirection 0-2: X, Y, Z axis), orientation (ReferenceOrientation 0-1: aligned, unaligned);
  //   SKETCH: x..rz, points ("x,y;x,y;..." closed loop; model lines, or a profile loop of its BASE/CUT parent);
  //   BASE (solid) / CUT (void): x..rz, points (profile in local XY), height (along local Z);
  //   SWEEP: x..rz, path ("x,y;..." in local XY), points (profile: x across the path, y along local Z), void (0/1);
  //   FOEFEAT: file (SAT file; default the context's SATFilePath), x..rz.
  //   CONNECTOR (root children, read by the root family builders): name, type, x..rz (facing local Z), diameter.
  // Creation options: TemplateFolder, Template, SATFile, RollBackOnError, Position ("x,y,z,rx,ry,rz"), Symbol,
  //   Hierarchical (single variant), Family + ProjectTemplate (project), Content, Configuration, MIdent, LOD, Attributes (configurator).
  public abstract partial class MetaComExecutor
  {
    /// <summary>
    /// The node's position (x, y, z, rx, ry, rz) composed by the builder.
    /// </summary>
    protected static unsafe Transform Position(StaticDocumentContext context, metaReaderC* reader, metaTreePtrT* node)
    {
      return context.Builder.NodePosition(reader, node);
    }

    /// <summary>
    /// Runs a change of the content document in its own transaction; a failure counts as an error of the part.
    /// </summary>
    protected static void Modify(StaticDocumentContext context, string name, Action change)
    {
      Transaction transaction = TransactionUtils.CreateDefaultTransaction(name, context.ContentDocument, TransactionUtils.CreateFailuresDefaultPreprocessor());
      try
      {
        transaction.Start();
        change();
        if (transaction.Commit() != TransactionStatus.Committed)
        {
          context.AddError();
        }
      }
      catch (Exception)
      {
        if (transaction.GetStatus() == TransactionStatus.Started)
        {
          transaction.RollBack();
        }
        context.AddError();
      }
    }
  }

  public partial class MetaComStaticAssemblyBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform outer = context.MemberTransform;
      context.MemberTransform = outer.Multiply(Position(context, reader, node));
      try
      {
        Module1.ExecuteChildren(reader, node, data);
      }
      finally
      {
        context.MemberTransform = outer;
      }
    }
  }

  public partial class MetaComStaticPartBuilder
  {
    /// <summary>
    /// Builds one part: its bodies are merged, and with RollBackOnError a part with errors is removed again.
    /// </summary>
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform outer = context.MemberTransform;
      context.MemberTransform = outer.Multiply(Position(context, reader, node));
      try
      {
        context.NewPart();
        string material = Module1.GetValue(reader, node, "material");
        if (material != null)
        {
          MaterialDesc desc = new MaterialDesc(material);
          foreach (string name in MaterialParameters.Names)
          {
            string value = Module1.GetValue(reader, node, name);
            if (value != null)
            {
              desc.Parameters.Add(new MaterialParameterValue(name, value));
            }
          }
          context.PartMaterial = PartMaterial(context, desc);
        }
        Module1.ExecuteChildren(reader, node, data);
        context.Merge();
        if (context.RollBackOnError && context.Errors > 0)
        {
          context.DestroyCurrentPart();
        }
      }
      finally
      {
        context.MemberTransform = outer;
      }
    }

    /// <summary>
    /// The content document's material of that name (created when missing, with its thermal and structural assets),
    /// given the part's material values.
    /// </summary>
    private static Material PartMaterial(StaticDocumentContext context, MaterialDesc desc)
    {
      Document document = context.ContentDocument;
      Material material = null;
      bool created = false;
      Modify(context, "PartMaterial", () =>
      {
        foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(Material)))
        {
          if (element.Name == desc.Name)
          {
            material = (Material)element;
          }
        }
        if (material == null)
        {
          material = (Material)document.GetElement(Material.Create(document, desc.Name));
          created = true;
        }
      });
      if (created)
      {
        PropertySetElement thermal = MaterialUtils.CreateThermalAssetElement(document, desc.Name, "Solid");
        Modify(context, "PartMaterialAssets", () =>
        {
          material.StructuralAssetId = PropertySetElement.Create(document, new StructuralAsset(desc.Name, StructuralAssetClass.Generic)).Id;
          material.ThermalAssetId = thermal.Id;
        });
      }
      if (material != null)
      {
        MaterialParameters.Apply(new MaterialContext(material, document.GetElement(material.StructuralAssetId) as PropertySetElement, document.GetElement(material.ThermalAssetId) as PropertySetElement), desc);
      }
      return material;
    }
  }

  public partial class MetaComStaticPartItemsBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      Module1.ExecuteChildren(reader, node, data);
    }
  }

  public partial class MetaComStaticPlaneBuilder
  {
    /// <summary>
    /// Adds a named reference plane (the node's local XY) and, by its axis, makes it a content reference or the attachment plane.
    /// </summary>
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform frame = context.MemberTransform.Multiply(Position(context, reader, node));
      string name = Text(reader, node, "name", string.Empty), axis = Text(reader, node, "axis", string.Empty);
      ReferenceDirection direction = (ReferenceDirection)(int)Number(reader, node, "direction", 0.0);
      ReferenceOrientation orientation = (ReferenceOrientation)(int)Number(reader, node, "orientation", 0.0);
      Document document = context.ContentDocument;
      Modify(context, "PLANE", () =>
      {
        ReferencePlane plane = document.FamilyCreate.NewReferencePlane(frame.Origin - frame.BasisX, frame.Origin + frame.BasisX, frame.BasisY, document.ActiveView);
        if (name.Length > 0)
        {
          plane.Name = name;
        }
        ReferencePlaneDesc desc = new ReferencePlaneDesc(direction, orientation, plane.GetReference());
        if (axis == "X")
        {
          context.ContentXReference = desc;
        }
        else if (axis == "Y")
        {
          context.ContentYReference = desc;
        }
        else if (axis == "Z")
        {
          context.ContentZReference = desc;
        }
        else if (axis == "A")
        {
          context.ContentAttachmentPlane = desc;
        }
      });
    }
  }

  public partial class MetaComStaticSketchBuilder
  {
    /// <summary>
    /// Draws the node's loop as model lines on its local XY plane, as elements of the part.
    /// </summary>
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform frame = context.MemberTransform.Multiply(Position(context, reader, node));
      SketchBuilder sketch = new SketchBuilder(frame, 0.0);
      sketch.AddPolygon(Points(reader, node, "points"));
      Document document = context.ContentDocument;
      Modify(context, "SKETCH", () =>
      {
        SketchPlane plane = SketchPlane.Create(document, Plane.CreateByOriginAndBasis(frame.Origin, frame.BasisX, frame.BasisY));
        foreach (CurveArray loop in sketch.Sketch)
        {
          foreach (Curve curve in loop)
          {
            context.AddElement(document.FamilyCreate.NewModelCurve(curve, plane));
          }
        }
      });
    }
  }

  public partial class MetaComStaticBaseBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      Extrude(reader, node, data, false);
    }
  }

  public partial class MetaComStaticCutBuilder
  {
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      Extrude(reader, node, data, true);
    }
  }

  public partial class MetaComStaticSweepBuilder
  {
    /// <summary>
    /// Sweeps the profile, placed across the path's start, along the path.
    /// </summary>
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform frame = context.MemberTransform.Multiply(Position(context, reader, node));
      var path = Points(reader, node, "path").ConvertAll(point => frame.OfPoint(point));
      var profile = Points(reader, node, "points");
      bool isSolid = Number(reader, node, "void", 0.0) == 0.0;
      Document document = context.ContentDocument;
      Modify(context, "SWEEP", () =>
      {
        CurveArray curves = new CurveArray();
        for (int i = 1; i < path.Count; ++i)
        {
          curves.Append(Line.CreateBound(path[i - 1], path[i]));
        }
        XYZ along = (path[1] - path[0]).Normalize();
        Transform section = Transform.Identity;
        section.Origin = path[0];
        section.BasisX = along.CrossProduct(frame.BasisZ);
        section.BasisY = frame.BasisZ;
        section.BasisZ = along;
        SketchBuilder sketch = new SketchBuilder(section, 0.0);
        sketch.AddPolygon(profile);
        SketchPlane plane = SketchPlane.Create(document, Plane.CreateByOriginAndBasis(frame.Origin, frame.BasisX, frame.BasisY));
        SweepProfile sweepProfile = document.Application.Create.NewCurveLoopsProfile(sketch.Sketch);
        context.AddBody(Shape(context, document.FamilyCreate.NewSweep(isSolid, curves, plane, sweepProfile, 0, ProfilePlaneLocation.Start)));
      });
    }
  }

  public partial class MetaComStaticImportBuilder
  {
    /// <summary>
    /// Imports the node's SAT file at its position as an element of the part.
    /// </summary>
    public unsafe override void Execute(metaReaderC* reader, metaTreePtrT* node, void* data)
    {
      StaticDocumentContext context = Context<StaticDocumentContext>(data);
      Transform frame = context.MemberTransform.Multiply(Position(context, reader, node));
      string file = Text(reader, node, "file", context.SATFilePath);
      Modify(context, "FOEFEAT", () => context.AddElement(new SATFileImportBuilder(context.ContentDocument) { Source = file, Position = frame }.Construct()));
    }
  }
}

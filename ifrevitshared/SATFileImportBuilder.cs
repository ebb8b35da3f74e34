using System;

using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;
  using Transform = Autodesk.Revit.DB.Transform;

  /// <summary>
  /// Holds the target document, a placement transform and a source for SAT import.
  /// </summary>
  public class SATFileImportBuilder
  {
    private Document document;
    private Transform position;
    private String source;

    public SATFileImportBuilder(Document _document)
    {
      document = _document;

      // Starts with no transform and an empty source until they are set.
      position = Transform.Identity;
      source = string.Empty;
    }

    /// <summary>
    /// Gets or sets the SAT file to import.
    /// </summary>
    public String Source
    {
      get { return source; }
      set { source = value; }
    }

    public Transform Position
    {
      get { return position; }
      set { position = value; }
    }

    /// <summary>
    /// Imports the source and moves it to the position (turned about Z); needs an open transaction.
    /// </summary>
    public Element Construct()
    {
      ElementId id = document.Import(source, new SATImportOptions { Placement = ImportPlacement.Origin }, document.ActiveView);
      double angle = Math.Atan2(position.BasisX.Y, position.BasisX.X);
      if (Math.Abs(angle) > 1.0E-09)
        ElementTransformUtils.RotateElement(document, id, Line.CreateBound(XYZ.Zero, XYZ.BasisZ), angle);
      ElementTransformUtils.MoveElement(document, id, position.Origin);
      return document.GetElement(id);
    }
  }
}

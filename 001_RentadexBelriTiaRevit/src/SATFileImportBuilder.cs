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
  }
}

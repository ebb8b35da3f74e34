namespace Autodesk.Revit.DB { public class Placeholder {} }

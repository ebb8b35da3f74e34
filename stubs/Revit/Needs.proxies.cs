// Stands in for Revit's API (Autodesk.Revit.DB): members the scripting proxies and exporters call
// that the other stand-in files lack.
namespace Autodesk.Revit.DB
{
    public static partial class SpecTypeId
    {
        public static partial class Int
        {
            public static ForgeTypeId Integer => ForgeTypeId.Of("autodesk.spec:spec.", "int64");
        }
    }
}

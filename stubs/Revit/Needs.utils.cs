// Stands in for Revit's API (Autodesk.Revit.DB): a unit the material options (BelriTiaOptions.xml) name
// that the other stand-in files lack.
namespace Autodesk.Revit.DB
{
    public static partial class UnitTypeId
    {
        public static ForgeTypeId JoulesPerKilogramDegreeCelsius => U();
    }

    public static partial class UnitUtils
    {
        /// <summary>J/(kg*K) is m^2/(s^2*K), so one of it is M*M internal units.</summary>
        static UnitUtils() { units["joulesPerKilogramDegreeCelsius"] = (M * M, 0); }
    }
}

// Stands in for Revit's API (Autodesk.Revit.DB): ForgeTypeId, UnitTypeId, SpecTypeId and UnitUtils, written
// from the add-in's calls. Internal units are Revit's: feet, square/cubic feet, radians, kilograms, seconds,
// kelvin, amperes and what derives from them (force kg*ft/s^2, pressure kg/(ft*s^2), power kg*ft^2/s^3, ...).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        /// <summary>The name part of "autodesk.unit.unit:squareMeters-1.0.1".</summary>
        internal string Name { get { int a = TypeId.IndexOf(':') + 1, b = TypeId.LastIndexOf('-'); return b > a ? TypeId.Substring(a, b - a) : TypeId.Substring(a); } }
        internal static ForgeTypeId Of(string schema, string name) => new ForgeTypeId(schema + char.ToLowerInvariant(name[0]) + name.Substring(1) + "-1.0.0");
        public bool Equals(ForgeTypeId o) => !ReferenceEquals(o, null) && o.TypeId == TypeId;
        public override bool Equals(object o) => Equals(o as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static partial class UnitTypeId
    {
        private static ForgeTypeId U([CallerMemberName] string name = null) => ForgeTypeId.Of("autodesk.unit.unit:", name);
        public static ForgeTypeId Meters => U(); public static ForgeTypeId Decimeters => U(); public static ForgeTypeId Centimeters => U();
        public static ForgeTypeId Millimeters => U(); public static ForgeTypeId Feet => U(); public static ForgeTypeId Inches => U();
        public static ForgeTypeId Radians => U(); public static ForgeTypeId DegreesMinutes => U();
        public static ForgeTypeId SquareMeters => U(); public static ForgeTypeId SquareCentimeters => U(); public static ForgeTypeId SquareMillimeters => U();
        public static ForgeTypeId SquareFeet => U(); public static ForgeTypeId SquareInches => U();
        public static ForgeTypeId CubicMeters => U(); public static ForgeTypeId CubicCentimeters => U(); public static ForgeTypeId CubicMillimeters => U();
        public static ForgeTypeId CubicFeet => U(); public static ForgeTypeId CubicInches => U();
        public static ForgeTypeId Tonnes => U(); public static ForgeTypeId Kilograms => U(); public static ForgeTypeId PoundsMass => U();
        public static ForgeTypeId Hours => U(); public static ForgeTypeId Minutes => U(); public static ForgeTypeId Seconds => U(); public static ForgeTypeId Milliseconds => U();
        public static ForgeTypeId Kelvin => U(); public static ForgeTypeId Celsius => U(); public static ForgeTypeId Fahrenheit => U();
        public static ForgeTypeId Newtons => U(); public static ForgeTypeId NewtonsPerMeter => U(); public static ForgeTypeId NewtonMeters => U();
        public static ForgeTypeId Pascals => U(); public static ForgeTypeId Kilopascals => U(); public static ForgeTypeId Megapascals => U();
        public static ForgeTypeId NewtonsPerSquareMeter => U(); public static ForgeTypeId Bars => U(); public static ForgeTypeId PoundsForcePerSquareInch => U();
        public static ForgeTypeId KilogramsPerCubicMeter => U();
        public static ForgeTypeId KilometersPerHour => U(); public static ForgeTypeId MetersPerSecond => U();
        public static ForgeTypeId CubicMetersPerHour => U(); public static ForgeTypeId CubicMetersPerSecond => U(); public static ForgeTypeId LitersPerSecond => U();
        public static ForgeTypeId KilogramsPerHour => U(); public static ForgeTypeId KilogramsPerMinute => U(); public static ForgeTypeId KilogramsPerSecond => U();
        public static ForgeTypeId Joules => U(); public static ForgeTypeId Kilocalories => U(); public static ForgeTypeId Horsepower => U();
        public static ForgeTypeId Watts => U(); public static ForgeTypeId Kilowatts => U();
        public static ForgeTypeId BritishThermalUnitsPerHour => U(); public static ForgeTypeId BritishThermalUnitsPerSecond => U();
        public static ForgeTypeId CyclesPerSecond => U(); public static ForgeTypeId Centipoises => U();
        public static ForgeTypeId Amperes => U(); public static ForgeTypeId Volts => U(); public static ForgeTypeId OhmMeters => U();
        public static ForgeTypeId WattsPerMeterKelvin => U(); public static ForgeTypeId WattsPerSquareMeterKelvin => U();
        public static ForgeTypeId KilojoulesPerSquareMeterKelvin => U(); public static ForgeTypeId JoulesPerGramDegreeCelsius => U();
        public static ForgeTypeId JoulesPerKilogramDegreeCelsius => U();
        public static ForgeTypeId NanogramsPerPascalSecondSquareMeter => U(); public static ForgeTypeId InverseDegreesCelsius => U();
    }

    /// <summary>Parameter data types; RFAUtil looks the names up by reflection (public static properties).</summary>
    public static partial class SpecTypeId
    {
        private static ForgeTypeId S([CallerMemberName] string name = null) => ForgeTypeId.Of("autodesk.spec.aec:", name);
        public static ForgeTypeId Number => S(); public static ForgeTypeId Length => S(); public static ForgeTypeId Angle => S();
        public static ForgeTypeId Area => S(); public static ForgeTypeId Volume => S(); public static ForgeTypeId Mass => S();
        public static ForgeTypeId TimeInterval => S(); public static ForgeTypeId PipingTemperature => S(); public static ForgeTypeId Force => S();
        public static ForgeTypeId PipingPressure => S(); public static ForgeTypeId Speed => S(); public static ForgeTypeId MassDensity => S();
        public static ForgeTypeId Energy => S(); public static ForgeTypeId Rotation => S(); public static ForgeTypeId PipingViscosity => S();
        public static ForgeTypeId ElectricalCurrent => S(); public static ForgeTypeId ElectricalPotential => S(); public static ForgeTypeId ElectricalPower => S();
        public static ForgeTypeId HVACPower => S(); public static ForgeTypeId HVACSpecificHeat => S(); public static ForgeTypeId HVACPermeability => S();
        public static partial class String
        {
            public static ForgeTypeId Text => ForgeTypeId.Of("autodesk.spec:spec.", "string");
            public static ForgeTypeId Url => ForgeTypeId.Of("autodesk.spec.string:", "url");
        }
        public static partial class Boolean
        {
            public static ForgeTypeId YesNo => ForgeTypeId.Of("autodesk.spec:spec.", "bool");
        }
        public static partial class Int
        {
            public static ForgeTypeId Integer => ForgeTypeId.Of("autodesk.spec:spec.", "int64");
        }
    }

    public static partial class GroupTypeId
    {
        private static ForgeTypeId G([CallerMemberName] string name = null) => ForgeTypeId.Of("autodesk.parameter.group:", name);
        public static ForgeTypeId Data => G(); public static ForgeTypeId Visibility => G();
    }

    public static partial class UnitUtils
    {
        private const double M = 1 / 0.3048, Ft = 0.3048;     // feet per metre, metres per foot
        private const double Btu = 1055.05585262;              // joules (international table)
        /// <summary>Size of one unit in internal units, and the offset added after scaling (temperatures).</summary>
        private static readonly Dictionary<string, (double f, double o)> units = new Dictionary<string, (double, double)>
        {
            ["meters"] = (M, 0), ["decimeters"] = (0.1 * M, 0), ["centimeters"] = (0.01 * M, 0), ["millimeters"] = (0.001 * M, 0),
            ["feet"] = (1, 0), ["inches"] = (1.0 / 12, 0),
            ["radians"] = (1, 0), ["degreesMinutes"] = (Math.PI / 180, 0),
            ["squareMeters"] = (M * M, 0), ["squareCentimeters"] = (1e-4 * M * M, 0), ["squareMillimeters"] = (1e-6 * M * M, 0),
            ["squareFeet"] = (1, 0), ["squareInches"] = (1.0 / 144, 0),
            ["cubicMeters"] = (M * M * M, 0), ["cubicCentimeters"] = (1e-6 * M * M * M, 0), ["cubicMillimeters"] = (1e-9 * M * M * M, 0),
            ["cubicFeet"] = (1, 0), ["cubicInches"] = (1.0 / 1728, 0),
            ["tonnes"] = (1000, 0), ["kilograms"] = (1, 0), ["poundsMass"] = (0.45359237, 0),
            ["hours"] = (3600, 0), ["minutes"] = (60, 0), ["seconds"] = (1, 0), ["milliseconds"] = (0.001, 0),
            ["kelvin"] = (1, 0), ["celsius"] = (1, 273.15), ["fahrenheit"] = (5.0 / 9, 459.67 * 5 / 9),
            ["newtons"] = (M, 0), ["newtonsPerMeter"] = (1, 0), ["newtonMeters"] = (M * M, 0),
            ["pascals"] = (Ft, 0), ["kilopascals"] = (1e3 * Ft, 0), ["megapascals"] = (1e6 * Ft, 0), ["newtonsPerSquareMeter"] = (Ft, 0),
            ["bars"] = (1e5 * Ft, 0), ["poundsForcePerSquareInch"] = (6894.757293168361 * Ft, 0),
            ["kilogramsPerCubicMeter"] = (Ft * Ft * Ft, 0),
            ["kilometersPerHour"] = (M / 3.6, 0), ["metersPerSecond"] = (M, 0),
            ["cubicMetersPerHour"] = (M * M * M / 3600, 0), ["cubicMetersPerSecond"] = (M * M * M, 0), ["litersPerSecond"] = (1e-3 * M * M * M, 0),
            ["kilogramsPerHour"] = (1.0 / 3600, 0), ["kilogramsPerMinute"] = (1.0 / 60, 0), ["kilogramsPerSecond"] = (1, 0),
            ["joules"] = (M * M, 0), ["kilocalories"] = (4186.8 * M * M, 0), ["horsepower"] = (745.69987158227022 * M * M, 0),
            ["watts"] = (M * M, 0), ["kilowatts"] = (1e3 * M * M, 0),
            ["britishThermalUnitsPerHour"] = (Btu / 3600 * M * M, 0), ["britishThermalUnitsPerSecond"] = (Btu * M * M, 0),
            ["cyclesPerSecond"] = (1, 0), ["centipoises"] = (1e-3 * Ft, 0),
            ["amperes"] = (1, 0), ["volts"] = (M * M, 0), ["ohmMeters"] = (M * M * M, 0),
            ["wattsPerMeterKelvin"] = (M, 0), ["wattsPerSquareMeterKelvin"] = (1, 0), ["kilojoulesPerSquareMeterKelvin"] = (1e3, 0),
            ["joulesPerGramDegreeCelsius"] = (1e3 * M * M, 0), ["joulesPerKilogramDegreeCelsius"] = (M * M, 0), ["nanogramsPerPascalSecondSquareMeter"] = (1e-12 * Ft, 0),
            ["inverseDegreesCelsius"] = (1, 0),
        };
        private static (double f, double o) Get(ForgeTypeId unitTypeId)
        {
            if (unitTypeId != null && units.TryGetValue(unitTypeId.Name, out var u)) return u;
            throw new Autodesk.Revit.Exceptions.ArgumentException("unitTypeId is not a valid unit: " + unitTypeId);
        }
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) { var u = Get(unitTypeId); return value * u.f + u.o; }
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) { var u = Get(unitTypeId); return (value - u.o) / u.f; }
    }
}

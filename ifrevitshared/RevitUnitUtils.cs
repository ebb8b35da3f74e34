/*
 * Maps unit symbols from catalog data to Revit unit types, so that values can be moved into and
 * out of Revit's internal units and given a parameter type name. A static constructor fills two
 * shared lookup tables once. One table pairs each symbol with a Revit ForgeTypeId, a multiplier
 * and an additive offset. The other pairs symbols with a parameter type name such as "Length" or
 * "PipingPressure". The two conversion methods lower-case the symbol, look it up, and return the
 * value untouched when the symbol is unknown; they undo each other's steps in reverse order.
 * GetMatchingParameterType reads the second table and falls back to "Number".
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// A static class with no instance state. Both tables are shared by every caller and are
    /// written only in the static constructor.
    /// </summary>
    public static class RevitUnitUtils
    {
        /// <summary>
        /// Keyed by lower-case symbol. Callers' symbols are lowered with ToLowerInvariant before
        /// lookup, so a key stored with an upper-case letter could never be found. A lookup that
        /// misses leaves the value unconverted instead of throwing.
        /// </summary>
        private static IDictionary<String, RevitUnitConversion> converters = new Dictionary<String, RevitUnitConversion>();
        /// <summary>
        /// Holds a parameter type name for each symbol, as plain text rather than a Revit type.
        /// Every symbol in converters also has an entry here. The empty string is present only in
        /// this table.
        /// </summary>
        private static IDictionary<String, String> parameterTypes = new Dictionary<String, String>();

        /// <summary>
        /// One row of the conversion table. Because it is a struct, reading it from the dictionary
        /// yields a copy, so changing fields on a local variable never alters the stored row.
        /// </summary>
        private struct RevitUnitConversion
        {
            /// <summary>
            /// The Revit unit the catalog value is first read as. This need not be the catalog unit
            /// itself: the km row reads its value as metres and relies on Factor for the rest.
            /// </summary>
            public ForgeTypeId RevitUnitType;
            /// <summary>
            /// Multiplier applied to the internal-unit value after Revit's own conversion, and
            /// divided out again on the way back. It must not be zero, or ConvertFromInternalUnits
            /// would divide by zero; every row set up here is positive.
            /// </summary>
            public Double Factor;
            /// <summary>
            /// Added after scaling when converting in, and subtracted first when converting out. It
            /// is zero in every row set up here.
            /// </summary>
            public Double Offset;

            public RevitUnitConversion(ForgeTypeId rUnitType, Double factor, Double offset)
            {
                RevitUnitType = rUnitType;
                Factor = factor;
                Offset = offset;
            }
        }

        /// <summary>
        /// Runs once, before the class is first used. Assignments go through the indexer, which
        /// replaces an existing key instead of throwing, so a symbol assigned twice keeps the last
        /// value written.
        /// </summary>
        static RevitUnitUtils()
        {
            // Metric lengths. Example for km: a value of 2 is converted from metres to internal
            // units and then multiplied by 1000, which gives the internal length of 2000 metres.
            converters["km"] = new RevitUnitConversion(UnitTypeId.Meters, 1000.0, 0.0);
            converters["m"] = new RevitUnitConversion(UnitTypeId.Meters, 1.0, 0.0);
            converters["dm"] = new RevitUnitConversion(UnitTypeId.Decimeters, 1.0, 0.0);
            converters["cm"] = new RevitUnitConversion(UnitTypeId.Centimeters, 1.0, 0.0);
            converters["mm"] = new RevitUnitConversion(UnitTypeId.Millimeters, 1.0, 0.0);
            // Micrometres reuse millimetres with a factor. The entry's value is read as
            // millimetres and then multiplied by 0.001, so 500 µm becomes 0.5 mm.
            converters["µm"] = new RevitUnitConversion(UnitTypeId.Millimeters, 0.001, 0.0);
            // "feet"/"ft" and "inch"/"in" are separate spellings that point to identical rows.
            converters["feet"] = new RevitUnitConversion(UnitTypeId.Feet, 1.0, 0.0);
            converters["inch"] = new RevitUnitConversion(UnitTypeId.Inches, 1.0, 0.0);
            // Tenths and hundredths of an inch are read as inches and then scaled, so 25 inch/10
            // becomes 2.5 inches.
            converters["inch/10"] = new RevitUnitConversion(UnitTypeId.Inches, 0.1, 0.0);
            converters["inch/100"] = new RevitUnitConversion(UnitTypeId.Inches, 0.01, 0.0);
            converters["ft"] = new RevitUnitConversion(UnitTypeId.Feet, 1.0, 0.0);
            converters["in"] = new RevitUnitConversion(UnitTypeId.Inches, 1.0, 0.0);
            // "grad", "deg" and "°" all point to the same DegreesMinutes unit with factor 1, so
            // they convert identically.
            converters["rad"] = new RevitUnitConversion(UnitTypeId.Radians, 1.0, 0.0);
            converters["grad"] = new RevitUnitConversion(UnitTypeId.DegreesMinutes, 1.0, 0.0);
            converters["deg"] = new RevitUnitConversion(UnitTypeId.DegreesMinutes, 1.0, 0.0);
            converters["°"] = new RevitUnitConversion(UnitTypeId.DegreesMinutes, 1.0, 0.0);
            // Square kilometres are read as square metres times 1,000,000, which is 1000 squared.
            converters["km^2"] = new RevitUnitConversion(UnitTypeId.SquareMeters, 1000000.0, 0.0);
            converters["m^2"] = new RevitUnitConversion(UnitTypeId.SquareMeters, 1.0, 0.0);
            // Square decimetres are read as square centimetres times 100, so 3 dm^2 becomes 300
            // cm^2.
            converters["dm^2"] = new RevitUnitConversion(UnitTypeId.SquareCentimeters, 100.0, 0.0);
            converters["cm^2"] = new RevitUnitConversion(UnitTypeId.SquareCentimeters, 1.0, 0.0);
            converters["mm^2"] = new RevitUnitConversion(UnitTypeId.SquareMillimeters, 1.0, 0.0);
            // The same areas written without the caret. These rows match the ^ forms, so either
            // spelling converts alike.
            converters["km2"] = new RevitUnitConversion(UnitTypeId.SquareMeters, 1000000.0, 0.0);
            converters["m2"] = new RevitUnitConversion(UnitTypeId.SquareMeters, 1.0, 0.0);
            converters["dm2"] = new RevitUnitConversion(UnitTypeId.SquareCentimeters, 100.0, 0.0);
            converters["cm2"] = new RevitUnitConversion(UnitTypeId.SquareCentimeters, 1.0, 0.0);
            converters["mm2"] = new RevitUnitConversion(UnitTypeId.SquareMillimeters, 1.0, 0.0);
            converters["sqft"] = new RevitUnitConversion(UnitTypeId.SquareFeet, 1.0, 0.0);
            converters["sqin"] = new RevitUnitConversion(UnitTypeId.SquareInches, 1.0, 0.0);
            // Volumes use cubed factors: km^3 is 10^9 m^3 and dm^3 is 1000 cm^3, so 2 dm^3 is read
            // as 2000 cm^3.
            converters["km^3"] = new RevitUnitConversion(UnitTypeId.CubicMeters, 1000000000.0, 0.0);
            converters["m^3"] = new RevitUnitConversion(UnitTypeId.CubicMeters, 1.0, 0.0);
            converters["dm^3"] = new RevitUnitConversion(UnitTypeId.CubicCentimeters, 1000.0, 0.0);
            converters["cm^3"] = new RevitUnitConversion(UnitTypeId.CubicCentimeters, 1.0, 0.0);
            converters["mm^3"] = new RevitUnitConversion(UnitTypeId.CubicMillimeters, 1.0, 0.0);
            // The caret-free volume spellings, with the same rows as the ^ forms above.
            converters["km3"] = new RevitUnitConversion(UnitTypeId.CubicMeters, 1000000000.0, 0.0);
            converters["m3"] = new RevitUnitConversion(UnitTypeId.CubicMeters, 1.0, 0.0);
            converters["dm3"] = new RevitUnitConversion(UnitTypeId.CubicCentimeters, 1000.0, 0.0);
            converters["cm3"] = new RevitUnitConversion(UnitTypeId.CubicCentimeters, 1.0, 0.0);
            converters["mm3"] = new RevitUnitConversion(UnitTypeId.CubicMillimeters, 1.0, 0.0);
            converters["cuft"] = new RevitUnitConversion(UnitTypeId.CubicFeet, 1.0, 0.0);
            converters["cuin"] = new RevitUnitConversion(UnitTypeId.CubicInches, 1.0, 0.0);
            converters["t"] = new RevitUnitConversion(UnitTypeId.Tonnes, 1.0, 0.0);
            converters["kg"] = new RevitUnitConversion(UnitTypeId.Kilograms, 1.0, 0.0);
            // Grams and ounces are read as kilograms and scaled. For example, 10 oz becomes 10 ×
            // 0.0283495 = 0.283495 kg.
            converters["g"] = new RevitUnitConversion(UnitTypeId.Kilograms, 0.001, 0.0);
            converters["oz"] = new RevitUnitConversion(UnitTypeId.Kilograms, 0.0283495, 0.0);
            // Five spellings of pounds share one PoundsMass row. Lower-casing also folds "LBS" and
            // "Lb." onto these keys.
            converters["pound"] = new RevitUnitConversion(UnitTypeId.PoundsMass, 1.0, 0);
            converters["lbs"] = new RevitUnitConversion(UnitTypeId.PoundsMass, 1.0, 0);
            converters["lbs."] = new RevitUnitConversion(UnitTypeId.PoundsMass, 1.0, 0);
            converters["lb"] = new RevitUnitConversion(UnitTypeId.PoundsMass, 1.0, 0);
            converters["lb."] = new RevitUnitConversion(UnitTypeId.PoundsMass, 1.0, 0);

            // Spans longer than an hour are read as hours and scaled: 2 weeks becomes 2 × 168 =
            // 336 hours, and 3 days becomes 72 hours. "d" gives the same result as "days", and
            // "std" the same as "hrs".
            converters["weeks"] = new RevitUnitConversion(UnitTypeId.Hours, 168.0, 0.0);
            converters["days"] = new RevitUnitConversion(UnitTypeId.Hours, 24.0, 0.0);
            converters["hrs"] = new RevitUnitConversion(UnitTypeId.Hours, 1.0, 0.0);
            converters["std"] = new RevitUnitConversion(UnitTypeId.Hours, 1.0, 0.0);
            converters["d"] = new RevitUnitConversion(UnitTypeId.Hours, 24.0, 0.0);
            converters["h"] = new RevitUnitConversion(UnitTypeId.Hours, 1.0, 0.0);
            converters["min"] = new RevitUnitConversion(UnitTypeId.Minutes, 1.0, 0.0);
            converters["s"] = new RevitUnitConversion(UnitTypeId.Seconds, 1.0, 0.0);
            converters["ms"] = new RevitUnitConversion(UnitTypeId.Milliseconds, 1.0, 0.0);
            // Nanoseconds are read as milliseconds times 0.000001, so 5,000,000 ns becomes 5 ms.
            converters["ns"] = new RevitUnitConversion(UnitTypeId.Milliseconds, 0.000001, 0.0);
            // Each temperature symbol uses its own Revit unit with factor 1 and offset 0. Any
            // shift between scales therefore comes only from UnitUtils, not from the Offset field.
            // After lowering, "K", "C" and "F" land on these single-letter keys.
            converters["kelvin"] = new RevitUnitConversion(UnitTypeId.Kelvin, 1.0, 0.0);
            converters["celsius"] = new RevitUnitConversion(UnitTypeId.Celsius, 1.0, 0.0);
            converters["fahrenheit"] = new RevitUnitConversion(UnitTypeId.Fahrenheit, 1.0, 0.0);
            converters["k"] = new RevitUnitConversion(UnitTypeId.Kelvin, 1.0, 0.0);
            converters["c"] = new RevitUnitConversion(UnitTypeId.Celsius, 1.0, 0.0);
            converters["f"] = new RevitUnitConversion(UnitTypeId.Fahrenheit, 1.0, 0.0);
            converters["°k"] = new RevitUnitConversion(UnitTypeId.Kelvin, 1.0, 0.0);
            converters["°c"] = new RevitUnitConversion(UnitTypeId.Celsius, 1.0, 0.0);
            converters["°f"] = new RevitUnitConversion(UnitTypeId.Fahrenheit, 1.0, 0.0);
            // "n" converts as newtons. The two-letter key "nm" is a separate row further down and
            // does not fall back to this one.
            converters["n"] = new RevitUnitConversion(UnitTypeId.Newtons, 1.0, 0.0);
            converters["kg*m/s^2"] = new RevitUnitConversion(UnitTypeId.Newtons, 1.0, 0.0);
            // Lower-casing makes "MPa" and "mPa" the same key, "mpa", and that key maps to
            // Megapascals.
            converters["mpa"] = new RevitUnitConversion(UnitTypeId.Megapascals, 1.0, 0.0);
            converters["kpa"] = new RevitUnitConversion(UnitTypeId.Kilopascals, 1.0, 0.0);
            converters["pa"] = new RevitUnitConversion(UnitTypeId.Pascals, 1.0, 0.0);
            converters["psi"] = new RevitUnitConversion(UnitTypeId.PoundsForcePerSquareInch, 1.0, 0.0);
            converters["n/m^2"] = new RevitUnitConversion(UnitTypeId.NewtonsPerSquareMeter, 1.0, 0.0);
            converters["kg/(m*s^2)"] = new RevitUnitConversion(UnitTypeId.Pascals, 1.0, 0.0);
            converters["bar"] = new RevitUnitConversion(UnitTypeId.Bars, 1.0, 0.0);
            converters["mbar"] = new RevitUnitConversion(UnitTypeId.Bars, 0.001, 0.0);
            // Water-column heads are read as bars and scaled: 10 mws becomes 10 × 0.0980665 =
            // 0.980665 bar. The millimetre forms use a factor 1000 times smaller.
            converters["mws"] = new RevitUnitConversion(UnitTypeId.Bars, 0.0980665, 0.0);
            converters["m w.c."] = new RevitUnitConversion(UnitTypeId.Bars, 0.0980665, 0.0);
            converters["mmws"] = new RevitUnitConversion(UnitTypeId.Bars, 0.0000980665, 0.0);
            converters["mm w.c."] = new RevitUnitConversion(UnitTypeId.Bars, 0.0000980665, 0.0);
            // "n/mm^2" is read as pascals times 1,000,000, so 2 N/mm^2 becomes 2,000,000 Pa.
            converters["n/mm^2"] = new RevitUnitConversion(UnitTypeId.Pascals, 1000000.0, 0.0);
            converters["km/h"] = new RevitUnitConversion(UnitTypeId.KilometersPerHour, 1.0, 0.0);
            converters["m/s"] = new RevitUnitConversion(UnitTypeId.MetersPerSecond, 1.0, 0.0);
            converters["m/sec"] = new RevitUnitConversion(UnitTypeId.MetersPerSecond, 1.0, 0.0);
            // Every density row uses KilogramsPerCubicMeter and carries the difference in its
            // factor. For example, 2.5 g/cm^3 is read as 2.5 kg/m^3 and multiplied by 1000, giving
            // the density of 2500 kg/m^3.
            converters["kg/m^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1, 0.0);
            converters["kg/dm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000, 0.0);
            converters["kg/cm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000, 0.0);
            converters["kg/mm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000000, 0.0);
            converters["kg/m3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1, 0.0);
            converters["kg/dm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000, 0.0);
            converters["kg/cm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000, 0.0);
            converters["kg/mm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000000, 0.0);
            // Gram-based densities use a factor 1000 below the matching kilogram row, so g/dm^3
            // has factor 1 and equals kg/m^3.
            converters["g/m^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 0.001, 0.0);
            converters["g/dm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1.0, 0.0);
            converters["g/cm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000, 0.0);
            converters["g/mm^3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000, 0.0);
            converters["g/m3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 0.001, 0.0);
            converters["g/dm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1.0, 0.0);
            converters["g/cm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000, 0.0);
            converters["g/mm3"] = new RevitUnitConversion(UnitTypeId.KilogramsPerCubicMeter, 1000000, 0.0);
            // "m3/min" is read as m3/h times 60, so 2 m3/min becomes 120 m3/h.
            converters["m3/h"] = new RevitUnitConversion(UnitTypeId.CubicMetersPerHour, 1.0, 0.0);
            converters["m3/min"] = new RevitUnitConversion(UnitTypeId.CubicMetersPerHour, 60.0, 0.0);
            converters["m3/s"] = new RevitUnitConversion(UnitTypeId.CubicMetersPerSecond, 1.0, 0.0);
            // Hectolitre and litre flows are all read as litres per second. For hl/h the factor
            // 0.1 / 3.6 ≈ 0.02778 matches 100 L over 3600 s. For l/min the factor 0.001 × 60 / 3.6
            // works out to 1/60.
            converters["hl/h"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 0.1 / 3.6, 0.0);
            converters["hl/min"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 0.1 * 60.0 / 3.6, 0.0);
            converters["hl/s"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 0.1 * 1000.0, 0.0);
            converters["l/h"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 0.001 / 3.6, 0.0);
            converters["l/min"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 0.001 * 60.0 / 3.6, 0.0);
            converters["l/s"] = new RevitUnitConversion(UnitTypeId.LitersPerSecond, 1, 0.0);
            // Mass flows each have their own Revit unit with factor 1, so no scaling is applied on
            // top of UnitUtils.
            converters["kg/h"] = new RevitUnitConversion(UnitTypeId.KilogramsPerHour, 1.0, 0.0);
            converters["kg/min"] = new RevitUnitConversion(UnitTypeId.KilogramsPerMinute, 1.0, 0.0);
            converters["kg/s"] = new RevitUnitConversion(UnitTypeId.KilogramsPerSecond, 1.0, 0.0);
            converters["j"] = new RevitUnitConversion(UnitTypeId.Joules, 1.0, 0.0);
            // "nm" converts as NewtonMeters and is typed Energy below, so this key never yields a
            // length.
            converters["nm"] = new RevitUnitConversion(UnitTypeId.NewtonMeters, 1.0, 0.0);
            converters["kcal"] = new RevitUnitConversion(UnitTypeId.Kilocalories, 1, 0.0);
            converters["ps"] = new RevitUnitConversion(UnitTypeId.Horsepower, 1.0, 0.0);
            // Per-hour and per-minute rates are read as cycles per second and scaled: 120 1/min or
            // 120 u/min becomes 120 / 60 = 2 per second.
            converters["1/h"] = new RevitUnitConversion(UnitTypeId.CyclesPerSecond, 1.0 / 3600.0, 0.0);
            converters["1/min"] = new RevitUnitConversion(UnitTypeId.CyclesPerSecond, 1.0 / 60.0, 0.0);
            converters["1/s"] = new RevitUnitConversion(UnitTypeId.CyclesPerSecond, 1.0, 0.0);
            converters["u/min"] = new RevitUnitConversion(UnitTypeId.CyclesPerSecond, 1.0 / 60.0, 0.0);
            converters["sec-1"] = new RevitUnitConversion(UnitTypeId.CyclesPerSecond, 1.0, 0.0);
            // Every viscosity row is read as centipoises. 1 kg/m s becomes 1000 cP. The "10^-6kg/m
            // s" row uses 0.001, so 1000 of those become 1 cP.
            converters["cp"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1.0, 0.0);
            converters["kg/m s"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1000.0, 0.0);
            converters["n s/m^2"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1000.0, 0.0);
            converters["n s/m²"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1000.0, 0.0);
            converters["10^-6kg/m s"] = new RevitUnitConversion(UnitTypeId.Centipoises, 0.001, 0.0);
            // "cst" and "mm2/s" pass through with factor 1, while "m2/s" uses 1,000,000, so 0.5
            // m2/s is read as 500,000 centipoises.
            converters["cst"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1.0, 0.0);
            converters["m2/s"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1000000.0, 0.0);
            converters["mm2/s"] = new RevitUnitConversion(UnitTypeId.Centipoises, 1.0, 0.0);
            // Electrical units map one-to-one. "va" and "w" share the Watts unit, so they convert
            // identically.
            converters["a"] = new RevitUnitConversion(UnitTypeId.Amperes, 1.0, 0.0);
            converters["v"] = new RevitUnitConversion(UnitTypeId.Volts, 1.0, 0.0);
            converters["kg m3/a s3"] = new RevitUnitConversion(UnitTypeId.OhmMeters, 1.0, 0.0);
            converters["va"] = new RevitUnitConversion(UnitTypeId.Watts, 1.0, 0.0);
            converters["w"] = new RevitUnitConversion(UnitTypeId.Watts, 1.0, 0.0);
            converters["kw"] = new RevitUnitConversion(UnitTypeId.Kilowatts, 1.0, 0.0);
            converters["btu/h"] = new RevitUnitConversion(UnitTypeId.BritishThermalUnitsPerHour, 1.0, 0.0);
            converters["btu/s"] = new RevitUnitConversion(UnitTypeId.BritishThermalUnitsPerSecond, 1.0, 0.0);
            // Thermal conductivity and transmittance rows. The milli and 10^-3 forms carry factor
            // 0.001, so 25 mW/m K becomes 0.025 W/m K.
            converters["w/m k"] = new RevitUnitConversion(UnitTypeId.WattsPerMeterKelvin, 1.0, 0.0);
            converters["mw/m k"] = new RevitUnitConversion(UnitTypeId.WattsPerMeterKelvin, 0.001, 0.0);
            converters["10^-3w/m k"] = new RevitUnitConversion(UnitTypeId.WattsPerMeterKelvin, 0.001, 0.0);
            converters["w/m2 k"] = new RevitUnitConversion(UnitTypeId.WattsPerSquareMeterKelvin, 1.0, 0.0);
            converters["mw/m2 k"] = new RevitUnitConversion(UnitTypeId.WattsPerSquareMeterKelvin, 0.001, 0.0);
            converters["10^-3w/m2 k"] = new RevitUnitConversion(UnitTypeId.WattsPerSquareMeterKelvin, 0.001, 0.0);
            converters["n/m"] = new RevitUnitConversion(UnitTypeId.NewtonsPerMeter, 1.0, 0.0);
            converters["kj/(m2*k)"] = new RevitUnitConversion(UnitTypeId.KilojoulesPerSquareMeterKelvin, 1.0, 0.0);
            converters["w/(m2*k)"] = new RevitUnitConversion(UnitTypeId.WattsPerSquareMeterKelvin, 1.0, 0.0);
            converters["j/g c"] = new RevitUnitConversion(UnitTypeId.JoulesPerGramDegreeCelsius, 1.0, 0.0);
            converters["ng/pa s m2"] = new RevitUnitConversion(UnitTypeId.NanogramsPerPascalSecondSquareMeter, 1.0, 0.0);
            converters["1/c"] = new RevitUnitConversion(UnitTypeId.InverseDegreesCelsius, 1.0, 0.0);

            // These rows repeat the length symbols with the same values as above. Indexer
            // assignment overwrites, so they leave the table unchanged.
            converters["km"] = new RevitUnitConversion(UnitTypeId.Meters, 1000.0, 0.0);
            converters["m"] = new RevitUnitConversion(UnitTypeId.Meters, 1.0, 0.0);
            converters["dm"] = new RevitUnitConversion(UnitTypeId.Decimeters, 1.0, 0.0);
            converters["cm"] = new RevitUnitConversion(UnitTypeId.Centimeters, 1.0, 0.0);
            converters["mm"] = new RevitUnitConversion(UnitTypeId.Millimeters, 1.0, 0.0);
            converters["µm"] = new RevitUnitConversion(UnitTypeId.Millimeters, 0.001, 0.0);
            converters["feet"] = new RevitUnitConversion(UnitTypeId.Feet, 1.0, 0.0);
            converters["inch"] = new RevitUnitConversion(UnitTypeId.Inches, 1.0, 0.0);
            converters["inch/10"] = new RevitUnitConversion(UnitTypeId.Inches, 0.1, 0.0);
            converters["inch/100"] = new RevitUnitConversion(UnitTypeId.Inches, 0.01, 0.0);
            converters["ft"] = new RevitUnitConversion(UnitTypeId.Feet, 1.0, 0.0);
            converters["in"] = new RevitUnitConversion(UnitTypeId.Inches, 1.0, 0.0);
            
            // Parameter type names, one per symbol. The empty-string key types a value with no
            // unit as "Number", the same result as the fallback in GetMatchingParameterType.
            parameterTypes[""] = "Number";
            parameterTypes["km"] = "Length";
            parameterTypes["m"] = "Length";
            parameterTypes["dm"] = "Length";
            parameterTypes["cm"] = "Length";
            parameterTypes["mm"] = "Length";
            parameterTypes["µm"] = "Length";
            parameterTypes["feet"] = "Length";
            parameterTypes["inch"] = "Length";
            parameterTypes["inch/10"] = "Length";
            parameterTypes["inch/100"] = "Length";
            parameterTypes["ft"] = "Length";
            parameterTypes["in"] = "Length";
            parameterTypes["rad"] = "Angle";
            parameterTypes["grad"] = "Angle";
            parameterTypes["deg"] = "Angle";
            parameterTypes["°"] = "Angle";
            parameterTypes["km^2"] = "Area";
            parameterTypes["m^2"] = "Area";
            parameterTypes["dm^2"] = "Area";
            parameterTypes["cm^2"] = "Area";
            parameterTypes["mm^2"] = "Area";
            parameterTypes["km2"] = "Area";
            parameterTypes["m2"] = "Area";
            parameterTypes["dm2"] = "Area";
            parameterTypes["cm2"] = "Area";
            parameterTypes["mm2"] = "Area";
            parameterTypes["sqft"] = "Area";
            parameterTypes["sqin"] = "Area";
            parameterTypes["km^3"] = "Volume";
            parameterTypes["m^3"] = "Volume";
            parameterTypes["dm^3"] = "Volume";
            parameterTypes["cm^3"] = "Volume";
            parameterTypes["mm^3"] = "Volume";
            parameterTypes["km3"] = "Volume";
            parameterTypes["m3"] = "Volume";
            parameterTypes["dm3"] = "Volume";
            parameterTypes["cm3"] = "Volume";
            parameterTypes["mm3"] = "Volume";
            parameterTypes["cuft"] = "Volume";
            parameterTypes["cuin"] = "Volume";
            parameterTypes["t"] = "Mass";
            parameterTypes["kg"] = "Mass";
            parameterTypes["g"] = "Mass";
            parameterTypes["oz"] = "Mass";
            parameterTypes["pound"] = "Mass";
            parameterTypes["lbs"] = "Mass";
            parameterTypes["lbs."] = "Mass";
            parameterTypes["lb"] = "Mass";
            parameterTypes["lb."] = "Mass";
            parameterTypes["weeks"] = "TimeInterval";
            parameterTypes["days"] = "TimeInterval";
            parameterTypes["hrs"] = "TimeInterval";
            parameterTypes["std"] = "TimeInterval";
            parameterTypes["d"] = "TimeInterval";
            parameterTypes["h"] = "TimeInterval";
            parameterTypes["min"] = "TimeInterval";
            parameterTypes["s"] = "TimeInterval";
            parameterTypes["ms"] = "TimeInterval";
            parameterTypes["ns"] = "TimeInterval";
            // Temperature symbols are typed PipingTemperature rather than a general temperature
            // name.
            parameterTypes["kelvin"] = "PipingTemperature";
            parameterTypes["celsius"] = "PipingTemperature";
            parameterTypes["fahrenheit"] = "PipingTemperature";
            parameterTypes["k"] = "PipingTemperature";
            parameterTypes["c"] = "PipingTemperature";
            parameterTypes["f"] = "PipingTemperature";
            parameterTypes["°k"] = "PipingTemperature";
            parameterTypes["°c"] = "PipingTemperature";
            parameterTypes["°f"] = "PipingTemperature";
            parameterTypes["n"] = "Force";
            parameterTypes["kg*m/s^2"] = "Force";
            // Every pressure symbol, including the water-column heads read as bars, is typed
            // PipingPressure.
            parameterTypes["mpa"] = "PipingPressure";
            parameterTypes["kpa"] = "PipingPressure";
            parameterTypes["pa"] = "PipingPressure";
            parameterTypes["psi"] = "PipingPressure";
            parameterTypes["n/m^2"] = "PipingPressure";
            parameterTypes["kg/(m*s^2)"] = "PipingPressure";
            parameterTypes["bar"] = "PipingPressure";
            parameterTypes["mbar"] = "PipingPressure";
            parameterTypes["mws"] = "PipingPressure";
            parameterTypes["m w.c."] = "PipingPressure";
            parameterTypes["mmws"] = "PipingPressure";
            parameterTypes["mm w.c."] = "PipingPressure";
            parameterTypes["n/mm^2"] = "PipingPressure";
            parameterTypes["km/h"] = "Speed";
            parameterTypes["m/s"] = "Speed";
            parameterTypes["m/sec"] = "Speed";
            parameterTypes["kg/m^3"] = "MassDensity";
            parameterTypes["kg/dm^3"] = "MassDensity";
            parameterTypes["kg/cm^3"] = "MassDensity";
            parameterTypes["kg/mm^3"] = "MassDensity";
            parameterTypes["kg/m3"] = "MassDensity";
            parameterTypes["kg/dm3"] = "MassDensity";
            parameterTypes["kg/cm3"] = "MassDensity";
            parameterTypes["kg/mm3"] = "MassDensity";
            parameterTypes["g/m^3"] = "MassDensity";
            parameterTypes["g/dm^3"] = "MassDensity";
            parameterTypes["g/cm^3"] = "MassDensity";
            parameterTypes["g/mm^3"] = "MassDensity";
            parameterTypes["g/m3"] = "MassDensity";
            parameterTypes["g/dm3"] = "MassDensity";
            parameterTypes["g/cm3"] = "MassDensity";
            parameterTypes["g/mm3"] = "MassDensity";
            // Flow rows are typed "Number" even though they convert through flow units.
            // GetMatchingParameterType therefore returns "Number" for them, while
            // ConvertToInternalUnits still scales their values.
            parameterTypes["m3/h"] = "Number";
            parameterTypes["m3/min"] = "Number";
            parameterTypes["m3/s"] = "Number";
            parameterTypes["hl/h"] = "Number";
            parameterTypes["hl/min"] = "Number";
            parameterTypes["hl/s"] = "Number";
            parameterTypes["l/h"] = "Number";
            parameterTypes["l/min"] = "Number";
            parameterTypes["l/s"] = "Number";
            parameterTypes["kg/h"] = "Number";
            parameterTypes["kg/min"] = "Number";
            parameterTypes["kg/s"] = "Number";
            parameterTypes["j"] = "Energy";
            parameterTypes["nm"] = "Energy";
            parameterTypes["kcal"] = "Energy";
            parameterTypes["ps"] = "HVACPower";
            parameterTypes["1/h"] = "Rotation";
            parameterTypes["1/min"] = "Rotation";
            parameterTypes["1/s"] = "Rotation";
            parameterTypes["u/min"] = "Rotation";
            parameterTypes["sec-1"] = "Rotation";
            parameterTypes["cp"] = "PipingViscosity";
            parameterTypes["kg/m s"] = "PipingViscosity";
            parameterTypes["n s/m^2"] = "PipingViscosity";
            parameterTypes["n s/m²"] = "PipingViscosity";
            parameterTypes["10^-6kg/m s"] = "PipingViscosity";
            parameterTypes["cst"] = "PipingViscosity";
            parameterTypes["m2/s"] = "PipingViscosity";
            parameterTypes["mm2/s"] = "PipingViscosity";
            parameterTypes["a"] = "ElectricalCurrent";
            parameterTypes["v"] = "ElectricalPotential";
            // This row converts through OhmMeters but is typed "Number", so the name and the unit
            // used for conversion differ.
            parameterTypes["kg m3/a s3"] = "Number";
            parameterTypes["va"] = "ElectricalPower";
            parameterTypes["w"] = "ElectricalPower";
            parameterTypes["kw"] = "ElectricalPower";
            parameterTypes["btu/h"] = "HVACPower";
            parameterTypes["btu/s"] = "HVACPower";
            // The conductivity, transmittance and related rows below are also typed "Number", even
            // though each has a specific Revit unit in converters.
            parameterTypes["w/m k"] = "Number";
            parameterTypes["mw/m k"] = "Number";
            parameterTypes["10^-3w/m k"] = "Number";
            parameterTypes["w/m2 k"] = "Number";
            parameterTypes["mw/m2 k"] = "Number";
            parameterTypes["10^-3w/m2 k"] = "Number";
            parameterTypes["n/m"] = "Number";
            parameterTypes["kj/(m2*k)"] = "Number";
            parameterTypes["w/(m2*k)"] = "Number";
            // Only these two rows of the HVAC material group get a dedicated type name.
            parameterTypes["j/g c"] = "HVACSpecificHeat";
            parameterTypes["ng/pa s m2"] = "HVACPermeability";
            parameterTypes["1/c"] = "Number";
        }

        /// <summary>
        /// Converts a catalog value given in pUnitSymbol to Revit internal units. A null symbol
        /// throws on ToLowerInvariant. An unknown symbol returns the value unchanged; keys are
        /// stored in lower case, so "N/mm^2" finds "n/mm^2".
        /// </summary>
        public static Double ConvertToInternalUnits(string pUnitSymbol, Double value)
        {
            // ToLowerInvariant does not depend on culture, so the lookup behaves the same under
            // any thread culture. The symbol is lowered twice, once for the check and once for the
            // fetch.
            if (converters.ContainsKey(pUnitSymbol.ToLowerInvariant()))
            {
                RevitUnitConversion converter = converters[pUnitSymbol.ToLowerInvariant()];
                // Revit first converts the value from the row's unit to internal units, and then
                // Factor and Offset are applied to that internal value. Example for "dm^2": 3 is
                // converted as 3 square centimetres and then multiplied by 100, giving the
                // internal area of 300 cm^2.
                return UnitUtils.ConvertToInternalUnits(value, converter.RevitUnitType) * converter.Factor + converter.Offset;
            }
            else
            {
                // Unknown symbols, including "", which has no converter row, return the input as
                // given with no scaling.
                return value;
            }
        }

        /// <summary>
        /// Converts an internal value back to the catalog unit named by pUnitSymbol. The lookup
        /// follows the same rules as ConvertToInternalUnits: a null symbol throws on
        /// ToLowerInvariant, and an unknown symbol returns the value unchanged.
        /// </summary>
        public static double ConvertFromInternalUnits(string pUnitSymbol, double value)
        {
            if (converters.ContainsKey(pUnitSymbol.ToLowerInvariant()))
            {
                RevitUnitConversion converter = converters[pUnitSymbol.ToLowerInvariant()];
                // The steps run in reverse order: the offset is removed first, Revit then converts
                // to the row's unit, and finally the factor is divided out. Example for "km": the
                // internal length of 2000 m comes back as 2000 metres, which divided by 1000 gives
                // 2.
                return UnitUtils.ConvertFromInternalUnits(value - converter.Offset, converter.RevitUnitType) / converter.Factor;
            }
            else
            {
                return value;
            }
        }
        
        /// <summary>
        /// Returns the parameter type name for a symbol, lowered the same way as in the converters.
        /// A null symbol throws on ToLowerInvariant.
        /// </summary>
        public static string GetMatchingParameterType(string pUnitSymbol)
        {
            if (parameterTypes.ContainsKey(pUnitSymbol.ToLowerInvariant()))
            {
                return parameterTypes[pUnitSymbol.ToLowerInvariant()];
            }
            else
            {
                // Symbols not in the table get "Number", the same name that "" and several known
                // rows map to, so a caller cannot tell a miss from a match by the result.
                return "Number";
            }
        }
    }
}

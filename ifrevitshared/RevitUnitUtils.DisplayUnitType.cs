/*
 * Converts numbers between unit symbols typed as text and Revit internal units, and picks a Revit
 * parameter type name for a symbol. Two static tables drive everything, and the static constructor
 * fills both once. The first maps a lowercase symbol to a Revit display unit plus a scale factor
 * and an offset. The second maps a symbol to the name of a ParameterType member.
 * ConvertToInternalUnits and ConvertFromInternalUnits read the first table and wrap Revit's
 * UnitUtils with the factor and offset, so a symbol with no display unit of its own, such as
 * kilometres, is expressed as a multiple of one that has one, while GetMatchingParameterType reads
 * the second table alone.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Helper class for unit conversion.
    /// </summary>
    public static class RevitUnitUtils
    {
        /// <summary>
        /// Keyed by lowercase symbol. Each entry names the Revit display unit to hand to UnitUtils
        /// and how many of those display units make one unit of the symbol. Every key is stored
        /// lowercase because each lookup lowercases the caller's symbol first, so a key containing
        /// an uppercase letter could never be found. Several symbols share identical values, for
        /// example ft and feet, or lb and lbs.
        /// </summary>
        private static IDictionary<string, RevitUnitConversion> converters = new Dictionary<string, RevitUnitConversion>();
        /// <summary>
        /// Holds the ParameterType member name as text rather than the enum value. Its keys are not
        /// the same set as in converters: kg/h, kg/min, kg/s, kj/(m2*k) and the empty key exist
        /// only here. Those symbols therefore get a type name, while the conversion methods return
        /// their values unchanged.
        /// </summary>
        private static IDictionary<string, string> parameterTypes = new Dictionary<string, string>();
    
        /// <summary>
        /// Runs once, before the class is first used, and afterwards the two tables are only read.
        /// Entries are written with the indexer, so a repeated key would replace the earlier entry
        /// instead of throwing as Add would.
        /// </summary>
        static RevitUnitUtils()
        {
            #region Converters

            //Length
            converters["km"] = new RevitUnitConversion(DisplayUnitType.DUT_METERS, 1000.0, 0.0);
            // Factor 1.0 and offset 0.0 mean the value goes straight through UnitUtils. The km
            // entry above reuses metres with factor 1000, so 2 km is converted as 2 m in internal
            // units times 1000, which equals 2000 m.
            converters["m"] = new RevitUnitConversion(DisplayUnitType.DUT_METERS, 1.0, 0.0);
            converters["dm"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMETERS, 1.0, 0.0);
            converters["cm"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIMETERS, 1.0, 0.0);
            converters["mm"] = new RevitUnitConversion(DisplayUnitType.DUT_MILLIMETERS, 1.0, 0.0);
            // Micrometres reuse millimetres scaled by 0.001. The lookup matches only this exact
            // character, so a look-alike mu character typed by a user takes the unknown-symbol
            // path.
            converters["µm"] = new RevitUnitConversion(DisplayUnitType.DUT_MILLIMETERS, 0.001, 0.0);
            converters["feet"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_FEET, 1.0, 0.0);
            converters["inch"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_INCHES, 1.0, 0.0);
            // Tenths of an inch use factor 0.1, so 5 inch/10 is converted as 5 inches times 0.1,
            // which is half an inch. The inch/100 entry works the same way with factor 0.01.
            converters["inch/10"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_INCHES, 0.1, 0.0);          
            converters["inch/100"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_INCHES, 0.01, 0.0);
            // The in and ft entries repeat inch and feet, so both spellings resolve to the same
            // display unit and factor.
            converters["in"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_INCHES, 1.0, 0.0);
            converters["ft"] = new RevitUnitConversion(DisplayUnitType.DUT_DECIMAL_FEET, 1.0, 0.0);

            //Angle

            converters["rad"] = new RevitUnitConversion(DisplayUnitType.DUT_RADIANS, 1.0, 0.0);
            // The grad key is stored with the same degree display unit and factor 1.0 as deg and
            // °, so a value given with any of these three symbols is converted identically.
            converters["grad"] = new RevitUnitConversion(DisplayUnitType.DUT_DEGREES_AND_MINUTES, 1.0, 0.0);
            converters["deg"] = new RevitUnitConversion(DisplayUnitType.DUT_DEGREES_AND_MINUTES, 1.0, 0.0);
            converters["°"] = new RevitUnitConversion(DisplayUnitType.DUT_DEGREES_AND_MINUTES, 1.0, 0.0);

            //Area

            converters["km^2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_METERS, 1000000.0, 0.0);
            // Area units have both caret and plain-digit spellings (m^2 and m2) as separate keys
            // with identical values. A new area unit therefore needs both spellings, here and in
            // parameterTypes.
            converters["m^2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_METERS, 1.0, 0.0);
            // No square-decimetre display unit is used here. Because 1 dm² is 100 cm², a value of
            // 3 dm^2 is converted as 3 cm² times 100, which is 300 cm².
            converters["dm^2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_CENTIMETERS, 100.0, 0.0);
            converters["cm^2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_CENTIMETERS, 1.0, 0.0);
            converters["mm^2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_MILLIMETERS, 1.0, 0.0);
            converters["km2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_METERS, 1000000.0, 0.0);
            converters["m2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_METERS, 1.0, 0.0);
            converters["dm2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_CENTIMETERS, 100.0, 0.0);
            converters["cm2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_CENTIMETERS, 1.0, 0.0);
            converters["mm2"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_MILLIMETERS, 1.0, 0.0);
            // The imperial area keys go straight through their own display units with factor 1.0.
            converters["sqft"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_FEET, 1.0, 0.0);
            converters["sqin"] = new RevitUnitConversion(DisplayUnitType.DUT_SQUARE_INCHES, 1.0, 0.0);

            // Volume

            converters["km^3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS, 1000000000.0, 0.0);
            converters["m^3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS, 1.0, 0.0);
            // Because 1 dm³ is 1000 cm³, decimetre volumes are converted through cubic centimetres
            // with factor 1000.
            converters["dm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_CENTIMETERS, 1000.0, 0.0);
            converters["cm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_CENTIMETERS, 1.0, 0.0);
            converters["mm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_MILLIMETERS, 1.0, 0.0);
            // The km3 entry repeats km^3 with a factor of 10^9, the number of cubic metres in one
            // cubic kilometre.
            converters["km3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS, 1000000000.0, 0.0);
            converters["m3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS, 1.0, 0.0);
            converters["dm3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_CENTIMETERS, 1000.0, 0.0);
            converters["cm3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_CENTIMETERS, 1.0, 0.0);
            converters["mm3"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_MILLIMETERS, 1.0, 0.0);
            converters["cuft"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_FEET, 1.0, 0.0);
            converters["cuin"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_INCHES, 1.0, 0.0);

            //Mass

            converters["t"] = new RevitUnitConversion(DisplayUnitType.DUT_TONNES_MASS, 1.0, 0.0);
            converters["kg"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_MASS, 1.0, 0.0);
            // Grams reuse kilograms scaled by 0.001, so 500 g is converted as 500 kg in internal
            // units times 0.001, which is the mass of 0.5 kg.
            converters["g"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_MASS, 0.001, 0.0);
            // Ounces go through kilograms with factor 0.0283495, the number of kilograms in one
            // ounce, rather than through the pound display unit.
            converters["oz"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_MASS, 0.0283495, 0.0);
            converters["pound"] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_MASS, 1.0, 0.0);
            converters["lbs"] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_MASS, 1.0, 0.0);
            // Spellings with a trailing dot are separate keys, because the lookup does no trimming
            // or punctuation stripping.
            converters["lbs."] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_MASS, 1.0, 0.0);
            converters["lb"] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_MASS, 1.0, 0.0);
            converters["lb."] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_MASS, 1.0, 0.0);

            //Time

            converters["weeks"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 168.0, 0.0);
            // Days reuse hours with factor 24, so 2 days is converted as 2 h times 24, which is 48
            // h. The d key below repeats this entry, and weeks above uses 168, which is 7 × 24.
            converters["days"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 24.0, 0.0);
            converters["hrs"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 1.0, 0.0);
            // The std key is stored with the same values as hrs and h.
            converters["std"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 1.0, 0.0);
            converters["d"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 24.0, 0.0);
            converters["h"] = new RevitUnitConversion(DisplayUnitType.DUT_HOURS, 1.0, 0.0);
            converters["min"] = new RevitUnitConversion(DisplayUnitType.DUT_MINUTES, 1.0, 0.0);
            converters["s"] = new RevitUnitConversion(DisplayUnitType.DUT_SECONDS, 1.0, 0.0);
            converters["ms"] = new RevitUnitConversion(DisplayUnitType.DUT_MILLISECONDS, 1.0, 0.0);
            // Nanoseconds go through milliseconds with factor 0.000001, since 1 ns is 10^-6 ms.
            converters["ns"] = new RevitUnitConversion(DisplayUnitType.DUT_MILLISECONDS, 0.000001, 0.0);

            //Temperature

            converters["kelvin"] = new RevitUnitConversion(DisplayUnitType.DUT_KELVIN, 1.0, 0.0);
            // Temperature entries keep factor 1.0 and offset 0.0. Any shift between Celsius,
            // Fahrenheit and the internal scale therefore comes from UnitUtils itself, and a
            // factor other than 1.0 here would be applied after that shift.
            converters["celsius"] = new RevitUnitConversion(DisplayUnitType.DUT_CELSIUS, 1.0, 0.0);
            converters["fahrenheit"] = new RevitUnitConversion(DisplayUnitType.DUT_FAHRENHEIT, 1.0, 0.0);

            // The single letters k, c and f belong to temperature, so after lowercasing, a user's
            // K, C or F also reaches these entries.
            converters["k"] = new RevitUnitConversion(DisplayUnitType.DUT_KELVIN, 1.0, 0.0);
            converters["c"] = new RevitUnitConversion(DisplayUnitType.DUT_CELSIUS, 1.0, 0.0);
            converters["f"] = new RevitUnitConversion(DisplayUnitType.DUT_FAHRENHEIT, 1.0, 0.0);
            converters["°k"] = new RevitUnitConversion(DisplayUnitType.DUT_KELVIN, 1.0, 0.0);
            converters["°c"] = new RevitUnitConversion(DisplayUnitType.DUT_CELSIUS, 1.0, 0.0);
            converters["°f"] = new RevitUnitConversion(DisplayUnitType.DUT_FAHRENHEIT, 1.0, 0.0);


            //Force

            converters["n"] = new RevitUnitConversion(DisplayUnitType.DUT_NEWTONS, 1.0, 0.0);
            // Lowercasing makes N and n the same key, which is why the newton symbol is stored as
            // n.
            converters["kg*m/s^2"] = new RevitUnitConversion(DisplayUnitType.DUT_NEWTONS, 1.0, 0.0);

            //Pressure

            converters["mpa"] = new RevitUnitConversion(DisplayUnitType.DUT_MEGAPASCALS, 1.0, 0.0);
            // Since lookup lowercases the symbol, MPa and mPa both resolve to the megapascal key
            // above, and kPa resolves to this one.
            converters["kpa"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOPASCALS, 1.0, 0.0);
            converters["pa"] = new RevitUnitConversion(DisplayUnitType.DUT_PASCALS, 1.0, 0.0);
            converters["psi"] = new RevitUnitConversion(DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_INCH, 1.0, 0.0);
            converters["n/m^2"] = new RevitUnitConversion(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER, 1.0, 0.0);
            converters["kg/(m*s^2)"] = new RevitUnitConversion(DisplayUnitType.DUT_PASCALS, 1.0, 0.0);
            converters["bar"] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 1.0, 0.0);
            // Millibar goes through bar with factor 0.001, so 250 mbar is converted as 250 bar
            // times 0.001, which is 0.25 bar.
            converters["mbar"] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 0.001, 0.0);
            // Metres of water column are expressed in bar with factor 0.0980665. The millimetre
            // forms below (mmws, mm w.c.) use that factor divided by 1000.
            converters["mws"] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 0.0980665, 0.0);
            // Keys may contain spaces and dots, and a symbol must match them character for
            // character after lowercasing.
            converters["m w.c."] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 0.0980665, 0.0);
            converters["mmws"] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 0.0000980665, 0.0);
            converters["mm w.c."] = new RevitUnitConversion(DisplayUnitType.DUT_BARS, 0.0000980665, 0.0);
            // Newtons per square millimetre go through pascals times 1,000,000, because 1 N/mm² is
            // 10^6 Pa.
            converters["n/mm^2"] = new RevitUnitConversion(DisplayUnitType.DUT_PASCALS, 1000000.0, 0.0);

            //Speed

            converters["km/h"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOMETERS_PER_HOUR, 1.0, 0.0);
            converters["m/s"] = new RevitUnitConversion(DisplayUnitType.DUT_METERS_PER_SECOND, 1.0, 0.0);
            // The m/sec key is a second spelling of m/s with identical values.
            converters["m/sec"] = new RevitUnitConversion(DisplayUnitType.DUT_METERS_PER_SECOND, 1.0, 0.0);

            //Density

            converters["kg/m^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1.0, 0.0);
            // Density keys scale kg/m³: kg/dm^3 by 1000, kg/cm^3 by 10^6 and kg/mm^3 by 10^9. The
            // gram variants below use the same factors divided by 1000, so g/dm^3 equals kg/m^3
            // with factor 1.0.
            converters["kg/dm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000.0, 0.0);
            converters["kg/cm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000.0, 0.0);
            converters["kg/mm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000000.0, 0.0);
            converters["kg/m3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1.0, 0.0);
            converters["kg/dm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000.0, 0.0);
            converters["kg/cm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000.0, 0.0);
            converters["kg/mm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000000.0, 0.0);
            // With factor 0.001, a value of 7 g/m³ is converted as 7 kg/m³ times 0.001.
            converters["g/m^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 0.001, 0.0);
            converters["g/dm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1.0, 0.0);
            converters["g/cm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000.0, 0.0);
            converters["g/mm^3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000.0, 0.0);
            converters["g/m3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 0.001, 0.0);
            converters["g/dm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1.0, 0.0);
            converters["g/cm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000.0, 0.0);
            converters["g/mm3"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, 1000000.0, 0.0);


            //Volumetric flow

            converters["m3/h"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR, 1.0, 0.0);
            // Cubic metres per minute reuse cubic metres per hour with factor 60, so 2 m³/min is
            // converted as 2 m³/h times 60, which is 120 m³/h.
            converters["m3/min"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR, 60.0, 0.0);
            converters["m3/s"] = new RevitUnitConversion(DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND, 1.0, 0.0);
            // Hectolitre and litre rates go through litres per second. 1 hl/h is 100 L over 3600
            // s, about 0.02778 L/s. 1 hl/min is 100/60, about 1.667 L/s, and l/h and l/min below
            // divide 1 L by 3600 and by 60.
            converters["hl/h"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 0.0277777777777777778, 0.0);
            converters["hl/min"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 1.6666666666666667, 0.0);
            converters["hl/s"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 100.0, 0.0);
            converters["l/h"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 0.0002777777777777778, 0.0);
            converters["l/min"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 0.0166666666666666667, 0.0);
            converters["l/s"] = new RevitUnitConversion(DisplayUnitType.DUT_LITERS_PER_SECOND, 1.0, 0.0);

            // Energy

            converters["j"] = new RevitUnitConversion(DisplayUnitType.DUT_JOULES, 1.0, 0.0);
            // The nm key maps to newton metres, and because of lowercasing, NM and Nm reach this
            // entry as well.
            converters["nm"] = new RevitUnitConversion(DisplayUnitType.DUT_NEWTON_METERS, 1.0, 0.0);
            converters["kcal"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOCALORIES, 1.0, 0.0);
            // The ps key sits among the energy entries but converts through the horsepower display
            // unit, and parameterTypes files it under HVACPower.
            converters["ps"] = new RevitUnitConversion(DisplayUnitType.DUT_HORSEPOWER, 1.0, 0.0);

            // Frequency

            converters["1/h"] = new RevitUnitConversion(DisplayUnitType.DUT_CYCLES_PER_SECOND, 0.0002777777777777778, 0.0);
            // Frequencies use cycles per second. 1/h is 1/3600 of that, and 1/min and u/min are
            // each 1/60 of a cycle per second.
            converters["1/min"] = new RevitUnitConversion(DisplayUnitType.DUT_CYCLES_PER_SECOND, 0.0166666666666666667, 0.0);
            converters["1/s"] = new RevitUnitConversion(DisplayUnitType.DUT_CYCLES_PER_SECOND, 1.0, 0.0);
            converters["u/min"] = new RevitUnitConversion(DisplayUnitType.DUT_CYCLES_PER_SECOND, 0.0166666666666666667, 0.0);
            converters["sec-1"] = new RevitUnitConversion(DisplayUnitType.DUT_CYCLES_PER_SECOND, 1.0, 0.0);


            // Viscosity
            converters["cp"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1.00, 0.0);
            // One kg/(m·s), or one N·s/m², is converted as 1000 centipoise. The 10^-6kg/m s key
            // uses 0.001 of that.
            converters["kg/m s"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1000.0, 0.0);
            converters["n s/m^2"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1000.0, 0.0);
            // This key repeats n s/m^2 with a superscript two. Lowercasing does not change that
            // character, so both spellings are needed as keys.
            converters["n s/m²"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1000.0, 0.0);
            converters["10^-6kg/m s"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 0.001, 0.0);
            // The cst, m2/s and mm2/s keys are also routed through the centipoise display unit.
            // cst and mm2/s use factor 1.0, and m2/s uses 10^6 because 1 m² is 10^6 mm².
            converters["cst"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1.00, 0.0);
            converters["m2/s"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1000000.00, 0.0);
            converters["mm2/s"] = new RevitUnitConversion(DisplayUnitType.DUT_CENTIPOISES, 1.0, 0.0);

            //Amperage

            converters["a"] = new RevitUnitConversion(DisplayUnitType.DUT_AMPERES, 1.0, 0.0);

            //Electrical Potential

            converters["v"] = new RevitUnitConversion(DisplayUnitType.DUT_VOLTS, 1.0, 0.0);

            //Electrical Resistivity

            converters["kg m3/a s3"] = new RevitUnitConversion(DisplayUnitType.DUT_OHM_METERS, 1.0, 0.0);

            //Electrical Apparent Power

            converters["va"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS, 1.0, 0.0);

            //Electrical Power

            converters["w"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS, 1.0, 0.0);
            // Kilowatts use their own display unit rather than watts scaled by 1000. The va key
            // above converts through watts.
            converters["kw"] = new RevitUnitConversion(DisplayUnitType.DUT_KILOWATTS, 1.0, 0.0);

            //HVAC Power

            converters["btu/h"] = new RevitUnitConversion(DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR, 1.0, 0.0);
            // Both BTU rates map one to one onto their own display units.
            converters["btu/s"] = new RevitUnitConversion(DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_SECOND, 1.0, 0.0);


            //Heat transmission

            converters["w/m k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_METER_KELVIN, 1.0, 0.0);
            // The mw and 10^-3w spellings both carry factor 0.001 on watts per metre kelvin. After
            // lowercasing, MW/m K and mW/m K both land here.
            converters["mw/m k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_METER_KELVIN, 0.001, 0.0);
            converters["10^-3w/m k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_METER_KELVIN, 0.001, 0.0);
            converters["w/m2 k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN, 1.0, 0.0);
            converters["mw/m2 k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN, 0.001, 0.0);
            converters["10^-3w/m2 k"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN, 0.001, 0.0);
            // Filed in this group, but n/m converts through newtons per metre.
            converters["n/m"] = new RevitUnitConversion(DisplayUnitType.DUT_NEWTONS_PER_METER, 1.0, 0.0);
            // A bracketed spelling of w/m2 k with the same unit and factor.
            converters["w/(m2*k)"] = new RevitUnitConversion(DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN, 1.0, 0.0);

            // Specific Heat

            converters["j/g c"] = new RevitUnitConversion(DisplayUnitType.DUT_JOULES_PER_GRAM_CELSIUS, 1.0, 0.0);

            // Permeability

            converters["ng/pa s m2"] = new RevitUnitConversion(DisplayUnitType.DUT_NANOGRAMS_PER_PASCAL_SECOND_SQUARE_METER, 1.0, 0.0);

            // Thermal expansion

            converters["1/c"] = new RevitUnitConversion(DisplayUnitType.DUT_INV_CELSIUS, 1.0, 0.0);
 
            #endregion


            #region Parameter types

            //ParameterType.Number - 3
            parameterTypes[""] = ParameterType.Number.ToString();
            // ParameterType.Length - 4
            parameterTypes["km"] = ParameterType.Length.ToString();
            // The length keys here mirror those in converters, so every length symbol that
            // converts also reports Length.
            parameterTypes["m"] = ParameterType.Length.ToString();
            parameterTypes["dm"] = ParameterType.Length.ToString();
            parameterTypes["cm"] = ParameterType.Length.ToString();
            parameterTypes["mm"] = ParameterType.Length.ToString();
            parameterTypes["µm"] = ParameterType.Length.ToString();
            parameterTypes["feet"] = ParameterType.Length.ToString();
            parameterTypes["inch"] = ParameterType.Length.ToString();
            parameterTypes["inch/10"] = ParameterType.Length.ToString();
            parameterTypes["inch/100"] = ParameterType.Length.ToString();
            parameterTypes["ft"] = ParameterType.Length.ToString();
            parameterTypes["in"] = ParameterType.Length.ToString();

            //ParameterType.Angle - 7
            parameterTypes["rad"] = ParameterType.Angle.ToString();
            // All four angle spellings report Angle, which matches their shared handling in
            // converters.
            parameterTypes["grad"] = ParameterType.Angle.ToString();
            parameterTypes["deg"] = ParameterType.Angle.ToString();
            parameterTypes["°"] = ParameterType.Angle.ToString();

            //ParameterType.Area - 5
            parameterTypes["km^2"] = ParameterType.Area.ToString();
            // As in converters, area symbols appear in both caret and plain-digit spellings.
            parameterTypes["m^2"] = ParameterType.Area.ToString();
            parameterTypes["dm^2"] = ParameterType.Area.ToString();
            parameterTypes["cm^2"] = ParameterType.Area.ToString();
            parameterTypes["mm^2"] = ParameterType.Area.ToString();
            parameterTypes["km2"] = ParameterType.Area.ToString();
            parameterTypes["m2"] = ParameterType.Area.ToString();
            parameterTypes["dm2"] = ParameterType.Area.ToString();
            parameterTypes["cm2"] = ParameterType.Area.ToString();
            parameterTypes["mm2"] = ParameterType.Area.ToString();
            parameterTypes["sqft"] = ParameterType.Area.ToString();
            parameterTypes["sqin"] = ParameterType.Area.ToString();


            // ParameterType. Volume - 6
            parameterTypes["km^3"] = ParameterType.Volume.ToString();
            parameterTypes["m^3"] = ParameterType.Volume.ToString();
            parameterTypes["dm^3"] = ParameterType.Volume.ToString();
            parameterTypes["cm^3"] = ParameterType.Volume.ToString();
            parameterTypes["mm^3"] = ParameterType.Volume.ToString();
            parameterTypes["km3"] = ParameterType.Volume.ToString();
            parameterTypes["m3"] = ParameterType.Volume.ToString();
            parameterTypes["dm3"] = ParameterType.Volume.ToString();
            parameterTypes["cm3"] = ParameterType.Volume.ToString();
            parameterTypes["mm3"] = ParameterType.Volume.ToString();
            parameterTypes["cuft"] = ParameterType.Volume.ToString();
            parameterTypes["cuin"] = ParameterType.Volume.ToString();

            // ParameterType.Mass - 198
            parameterTypes["t"] = ParameterType.Mass.ToString();
            // Mass symbols, including the dotted pound spellings, report Mass. The lookup must see
            // the exact spelling to match.
            parameterTypes["kg"] = ParameterType.Mass.ToString();
            parameterTypes["g"] = ParameterType.Mass.ToString();
            parameterTypes["oz"] = ParameterType.Mass.ToString();
            parameterTypes["pound"] = ParameterType.Mass.ToString();
            parameterTypes["lbs"] = ParameterType.Mass.ToString();
            parameterTypes["lbs."] = ParameterType.Mass.ToString();
            parameterTypes["lb"] = ParameterType.Mass.ToString();
            parameterTypes["lb."] = ParameterType.Mass.ToString();

            // ParameterType.Time - 230
            parameterTypes["weeks"] = ParameterType.Time.ToString();
            parameterTypes["days"] = ParameterType.Time.ToString();
            parameterTypes["hrs"] = ParameterType.Time.ToString();
            parameterTypes["std"] = ParameterType.Time.ToString();
            parameterTypes["d"] = ParameterType.Time.ToString();
            parameterTypes["h"] = ParameterType.Time.ToString();
            parameterTypes["min"] = ParameterType.Time.ToString();
            parameterTypes["s"] = ParameterType.Time.ToString();
            parameterTypes["ms"] = ParameterType.Time.ToString();
            parameterTypes["ns"] = ParameterType.Time.ToString();

            // ParameterType.Temperature - 140
            parameterTypes["kelvin"] = ParameterType.Temperature.ToString();
            parameterTypes["celsius"] = ParameterType.Temperature.ToString();
            parameterTypes["fahrenheit"] = ParameterType.Temperature.ToString();

            // The single-letter temperature keys are here too, so K, C and F report Temperature.
            parameterTypes["k"] = ParameterType.Temperature.ToString();
            parameterTypes["c"] = ParameterType.Temperature.ToString();
            parameterTypes["f"] = ParameterType.Temperature.ToString();
            parameterTypes["°k"] = ParameterType.Temperature.ToString();
            parameterTypes["°c"] = ParameterType.Temperature.ToString();
            parameterTypes["°f"] = ParameterType.Temperature.ToString();


            //ParameterType.Force - 11
            parameterTypes["n"] = ParameterType.Force.ToString();
            // The newton symbol and its SI base-unit spelling both report Force.
            parameterTypes["kg*m/s^2"] = ParameterType.Force.ToString();


            // ParameterType.PipingPressure
            parameterTypes["mpa"] = ParameterType.PipingPressure.ToString();
            parameterTypes["kpa"] = ParameterType.PipingPressure.ToString();
            parameterTypes["pa"] = ParameterType.PipingPressure.ToString();
            parameterTypes["psi"] = ParameterType.PipingPressure.ToString();
            parameterTypes["n/m^2"] = ParameterType.PipingPressure.ToString();
            parameterTypes["kg/(m*s^2)"] = ParameterType.PipingPressure.ToString();
            parameterTypes["bar"] = ParameterType.PipingPressure.ToString();
            parameterTypes["mbar"] = ParameterType.PipingPressure.ToString();
            parameterTypes["mws"] = ParameterType.PipingPressure.ToString();
            parameterTypes["m w.c."] = ParameterType.PipingPressure.ToString();
            parameterTypes["mmws"] = ParameterType.PipingPressure.ToString();
            parameterTypes["mm w.c."] = ParameterType.PipingPressure.ToString();
            parameterTypes["n/mm^2"] = ParameterType.PipingPressure.ToString();

            // ParameterType.HVACVelocity - 231
            parameterTypes["km/h"] = ParameterType.HVACVelocity.ToString();
            parameterTypes["m/s"] = ParameterType.HVACVelocity.ToString();
            parameterTypes["m/sec"] = ParameterType.HVACVelocity.ToString();

            // ParameterType.HVACDensity - 222
            parameterTypes["kg/m^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/dm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/cm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/mm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/m3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/dm3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/cm3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["kg/mm3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/m^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/dm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/cm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/mm^3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/m3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/dm3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/cm3"] = ParameterType.HVACDensity.ToString();
            parameterTypes["g/mm3"] = ParameterType.HVACDensity.ToString();

            // ParameterType.Number - 3
            parameterTypes["m3/h"] = ParameterType.Number.ToString();
            // Volumetric flow symbols get the generic Number name.
            parameterTypes["m3/min"] = ParameterType.Number.ToString();
            parameterTypes["m3/s"] = ParameterType.Number.ToString();
            parameterTypes["hl/h"] = ParameterType.Number.ToString();
            parameterTypes["hl/min"] = ParameterType.Number.ToString();
            parameterTypes["hl/s"] = ParameterType.Number.ToString();
            parameterTypes["l/h"] = ParameterType.Number.ToString();
            parameterTypes["l/min"] = ParameterType.Number.ToString();
            parameterTypes["l/s"] = ParameterType.Number.ToString();
            // The kg/h, kg/min and kg/s keys have no converter entry, so the conversion methods
            // return their values unchanged.
            parameterTypes["kg/h"] = ParameterType.Number.ToString();
            parameterTypes["kg/min"] = ParameterType.Number.ToString();
            parameterTypes["kg/s"] = ParameterType.Number.ToString();


            // ParameterType.HVACEnergy - 196
            parameterTypes["j"] = ParameterType.HVACEnergy.ToString();
            // Newton metres share HVACEnergy with joules and kilocalories.
            parameterTypes["nm"] = ParameterType.HVACEnergy.ToString();
            parameterTypes["kcal"] = ParameterType.HVACEnergy.ToString();


            // ParameterType.HVACFrequency - 208
            parameterTypes["1/h"] = ParameterType.HVACFrequency.ToString();
            // All frequency spellings report HVACFrequency, matching their shared
            // cycles-per-second converter.
            parameterTypes["1/min"] = ParameterType.HVACFrequency.ToString();
            parameterTypes["1/s"] = ParameterType.HVACFrequency.ToString();
            parameterTypes["u/min"] = ParameterType.HVACFrequency.ToString();
            parameterTypes["sec-1"] = ParameterType.HVACFrequency.ToString();


            // ParameterType.HVACViscosity - 142
            parameterTypes["cp"] = ParameterType.HVACViscosity.ToString();
            // Every viscosity spelling, including the kinematic ones such as cst and mm2/s,
            // reports HVACViscosity.
            parameterTypes["kg/m s"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["n s/m^2"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["n s/m²"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["10^-6kg/m s"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["cst"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["m2/s"] = ParameterType.HVACViscosity.ToString();
            parameterTypes["mm2/s"] = ParameterType.HVACViscosity.ToString();

            // ParameterType.ElectricalCurrent - 119
            parameterTypes["a"] = ParameterType.ElectricalCurrent.ToString();


            // ParameterType.ElectricalPotential - 120
            parameterTypes["v"] = ParameterType.ElectricalPotential.ToString();

            //ParameterType.Number - 3
            parameterTypes["kg m3/a s3"] = ParameterType.Number.ToString();

            // ParameterType.ElectricalPower - 124
            parameterTypes["va"] = ParameterType.ElectricalPower.ToString();
            // The va key shares ElectricalPower with w and kw, and on the conversion side it also
            // uses watts.
            parameterTypes["w"] = ParameterType.ElectricalPower.ToString();
            parameterTypes["kw"] = ParameterType.ElectricalPower.ToString();

            // ParameterType.HVACPower - 110
            parameterTypes["btu/h"] = ParameterType.HVACPower.ToString();
            parameterTypes["btu/s"] = ParameterType.HVACPower.ToString();
            // The ps key is listed under HVACPower here, although its converter sits with the
            // energy entries.
            parameterTypes["ps"] = ParameterType.HVACPower.ToString();

            // ParameterType.Number - 3
            parameterTypes["w/m k"] = ParameterType.Number.ToString();
            // Heat transmission symbols fall back to the generic Number name.
            parameterTypes["mw/m k"] = ParameterType.Number.ToString();
            parameterTypes["10^-3w/m k"] = ParameterType.Number.ToString();
            parameterTypes["w/m2 k"] = ParameterType.Number.ToString();
            parameterTypes["mw/m2 k"] = ParameterType.Number.ToString();
            parameterTypes["10^-3w/m2 k"] = ParameterType.Number.ToString();
            parameterTypes["n/m"] = ParameterType.Number.ToString();
            // The kj/(m2*k) key has no converter entry, so only its type name is known.
            parameterTypes["kj/(m2*k)"] = ParameterType.Number.ToString();
            parameterTypes["w/(m2*k)"] = ParameterType.Number.ToString();

            //ParameterType.HVACSpecificHeat - 218
            parameterTypes["j/g c"] = ParameterType.HVACSpecificHeat.ToString();

            //ParameterType.HVACPermeability - 220
            parameterTypes["ng/pa s m2"] = ParameterType.HVACPermeability.ToString();


            // ParameterType.Number - 3
            parameterTypes["1/c"] = ParameterType.Number.ToString();

            #endregion
        }

        /// <summary>
        /// Convert the given value in the given unit to Revit internal units.
        /// </summary>
        /// <param name="pUnitSymbol">The unit symbol, case-insensitive.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result in Revit internal format.</returns>
        public static double ConvertToInternalUnits(string pUnitSymbol, double value)
        {
            // ToLowerInvariant throws a NullReferenceException on a null symbol. Culture-invariant
            // lowering keeps the match independent of the current locale. No trimming is done, so
            // a symbol with a surrounding space does not match.
            string key = pUnitSymbol.ToLowerInvariant();
            if (converters.ContainsKey(key))
            {
                // RevitUnitConversion is a struct, so this local is a copy of the stored entry.
                RevitUnitConversion converter = converters[key];
                // UnitUtils first reads value as RevitUnitType and turns it into internal units.
                // Factor then scales the result by the number of display units in one source unit,
                // and Offset is added last. For example, with km and 2, 2 m is about 6.5617
                // internal feet, and times 1000 gives about 6561.7. Multiplying after UnitUtils
                // instead of before gives the same result for any unit UnitUtils converts by plain
                // scaling.
                return UnitUtils.ConvertToInternalUnits(value, converter.RevitUnitType) * converter.Factor + converter.Offset;
            }
            // A symbol with no entry, including the empty string, returns the value untouched
            // instead of failing.
            return value;
        }

        /// <summary>
        /// Convert the given value from Revit internal units to the given target unit.
        /// </summary>
        /// <param name="pUnitSymbol">The target unit symbol, case-insensitive.</param>
        /// <param name="value">The value to convert in Revit internal units.</param>
        /// <returns>The result in target units.</returns>
        public static double ConvertFromInternalUnits(string pUnitSymbol, double value)
        {
            // Lowered the same way as in ConvertToInternalUnits, so the same symbol finds the same
            // entry in both directions. A null symbol throws here too.
            string key = pUnitSymbol.ToLowerInvariant();
            if (converters.ContainsKey(key))
            {
                RevitUnitConversion converter = converters[key];
                // Undoes ConvertToInternalUnits step by step in reverse order. Offset is removed
                // first, UnitUtils converts to the display unit, and dividing by Factor gives
                // source units. Continuing the km example, about 6561.7 internal feet becomes
                // about 2000 m, and divided by 1000 that gives 2. A round trip returns the input
                // up to floating-point rounding.
                return UnitUtils.ConvertFromInternalUnits(value - converter.Offset, converter.RevitUnitType) / converter.Factor;
            }
            // As in the forward direction, a symbol with no entry passes the value through, so
            // round trips on such symbols still return the input.
            return value;
        }

        /// <summary>
        /// Returns the name of an appropriate ParameterType for the given unit symbol.
        /// </summary>
        /// <param name="pUnitSymbol">The units symbol.</param>
        /// <returns>The name of an appropriate ParameterType.</returns>
        public static string GetMatchingParameterType(string pUnitSymbol)
        {
            // Lowered like the conversion keys, so GetMatchingParameterType and the converters
            // agree on which spelling a symbol resolves to. A null symbol throws here.
            string key = pUnitSymbol.ToLowerInvariant();
            if (parameterTypes.ContainsKey(key))
            {
                // Returns a ParameterType member name such as Length, not the enum value, so a
                // caller needing the enum has to parse this string.
                return parameterTypes[key];
            }
            // A symbol with no entry gets the Number name. This is also the value stored for the
            // empty key.
            return  ParameterType.Number.ToString();
        }

        /// <summary>
        /// Holds, for each symbol, the display unit and the linear adjustment that both conversion
        /// methods apply around UnitUtils.
        /// </summary>
        private struct RevitUnitConversion
        {
            /// <param name="rUnitType">The display unit used by Revit.</param>
            /// <param name="factor">The conversion factor.</param>
            /// <param name="offset">The value to add after the factor has been applied.</param>
            public RevitUnitConversion(DisplayUnitType rUnitType, double factor, double offset)
            {
                // The struct constructor assigns all three public fields.
                RevitUnitType = rUnitType;
                Factor = factor;
                Offset = offset;
            }

            /// <summary>
            /// Passed to UnitUtils as the unit the caller's value is read in, in both directions.
            /// </summary>
            public DisplayUnitType RevitUnitType;
            /// <summary>
            /// The number of RevitUnitType units in one source unit. ConvertFromInternalUnits
            /// divides by it, so a zero here would give infinity or NaN.
            /// </summary>
            public double Factor;
            /// <summary>
            /// Added in internal units after scaling and subtracted before converting back. Every
            /// entry in the constructor passes 0.0.
            /// </summary>
            public double Offset;
        }
    }
}

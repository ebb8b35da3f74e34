/*
 * Holds one process-wide registry of string conversions keyed by the pair of source and target
 * type; registering a pair again replaces the earlier conversion. Supports checks whether a pair
 * is registered, and Convert trims the input and runs the matching conversion.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace Rentadex.BelriTia.Revit
{
    public static class TypeConversionUtils
    {
        private static IDictionary<Tuple<Type, Type>, TypeConversion> conversions;

        static TypeConversionUtils()
        {
            TypeConversionUtils.conversions = new Dictionary<Tuple<Type, Type>, TypeConversion>();
        }

        public static void AddTypeConversion(TypeConversion conversion)
        {
            Tuple<Type, Type> key = new Tuple<Type, Type>(conversion.SourceType, conversion.TargetType);

            TypeConversionUtils.conversions[key] = conversion;
        }

        public static void AddTypeConversions(IEnumerable<TypeConversion> conversions)
        {
            foreach(TypeConversion conversion in conversions)
            {
                TypeConversionUtils.AddTypeConversion(conversion);
            }
        }

        /// <summary>
        /// Marshalled as a one-byte boolean for interop callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Supports(Type sourceType, Type targetType)
        {
            Tuple<Type, Type> key = new Tuple<Type, Type>(sourceType, targetType);

            return TypeConversionUtils.conversions.ContainsKey(key);
        }

        public static string Convert(Type sourceType, Type targetType, string value)
        {
            Exception exception = null;

            try
            {
                Tuple<Type, Type> key = new Tuple<Type, Type>(sourceType, targetType);

                // A missing pair, a null value or a throwing conversion all reach the catch and
                // are rethrown as one exception naming both types, with the cause's message on a
                // new line.
                return TypeConversionUtils.conversions[key].Convert(value.Trim());
            }
            catch(Exception ex)
            {
                exception = ex;
            }

            throw new Exception($"Type Conversion From {sourceType.Name} To {targetType.Name} Failed\n{exception.Message}");
        }
    }
}

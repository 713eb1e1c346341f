/*
 * Adds string-to-enum parsing by member name, and maps an EN_ARRDEP value to a one-letter
 * travel-type flag.
 */
using System;
using System.Reflection;

namespace IMSCoreLib
{
    public static class StringExtension
    {
        /// <summary>
        /// Compares the text with the enum's declared field names, exactly and case-sensitively. It
        /// returns defaultValue when T is not an enum or no name matches, so "ARR" finds ARR but
        /// "arr" does not.
        /// </summary>
        public static T ToEnum<T>(this string str, T defaultValue)
        {
            if (!typeof(T).GetTypeInfo().IsEnum)
                return defaultValue;

            var fields = typeof(T).GetRuntimeFields();
            foreach (var field in fields)
            {
                if (field.Name == str)
                    return (T)Convert.ChangeType(field.GetValue(field), typeof(T), null);
            }
            if (defaultValue != null)
                return defaultValue;
            throw new Exception();
        }

        /// <summary>
        /// ARR gives "A", DEP gives "P", and any other value gives null.
        /// </summary>
        public static string FlagTipoViaggo(this EN_ARRDEP arrdep)
        {
            switch (arrdep)
            {
                case EN_ARRDEP.ARR:
                    return "A";
                case EN_ARRDEP.DEP:
                    return "P";
                default:
                    return null;
            }
        }
    }
}

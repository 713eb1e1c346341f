using System;
using System.Reflection;

namespace DalraRel
{
    public static class StringExtensions
    {
        /// <summary>
        /// Permette di convertire una stringa in valore Enum
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T ToEnum<T>(this string str, T defaultValue)
        {
            // Only enum types are matched; for any other T the default is returned untouched, even
            // when the text would convert.
            if (!typeof(T).GetTypeInfo().IsEnum)
                return defaultValue;
            // GetRuntimeFields also yields the instance field "value__", so that text matches a
            // field that is not an enum member; the other fields are the named members.
            foreach (var f in typeof(T).GetRuntimeFields())
            {
                // The match is exact and case-sensitive on the member name: "ok_all" or "OK_ALL "
                // do not match, and numeric text such as "1" never matches a name.
                if (f.Name == str)
                {
                    // The enum's static fields ignore the instance argument, so passing the field
                    // itself only satisfies GetValue's signature.
                    return (T)Convert.ChangeType(f.GetValue(f), typeof(T));
                }
            }
            // For an enum T the default is a boxed value and never null, so unmatched text returns
            // the default and the exception is never reached.
            if (null != defaultValue)
                return defaultValue;
            else
                throw new Exception();
        }

        /// <summary>
        /// Each element is trimmed before matching, so " OK_ALL " converts; a null element throws
        /// rather than taking the default.
        /// </summary>
        public static T[] ToEnum<T>(this string[] arr, T defaultValue)
        {
            // A null array gives back null rather than an empty array, so callers must check for
            // null.
            if (null == arr)
                return null;
            T[] res = new T[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                res[i] = ToEnum(arr[i].Trim(), defaultValue);
            }
            return res;
        }

        public static string ToStringTrim(this object val)
        {
            if (null == val)
                return null;
            // Database nulls count as missing, like a real null, so values read from a data row
            // can be passed straight in.
            if (DBNull.Value == val)
                return null;
            return val.ToString().Trim();
        }

        /// <summary>
        /// Null, blank or non-integer input gives null, never an exception; checkNumeric is not
        /// read, so the check always runs.
        /// </summary>
        public static int? ToIntN(this object val, bool checkNumeric = true)
        {
            if (null == val)
                return null;
            string strVal = val.ToStringTrim();
            if (string.IsNullOrWhiteSpace(strVal))
                return null;

            // controlla se è numerico
            if (strVal.IsNumeric())
            {
                // esegue il cast
                return int.Parse(strVal);
            }
            // se non è numerico restituisce null

            return null;
        }

        /// <summary>
        /// Like ToIntN but returns 0 when the value is missing or not an integer, so a stored 0 and
        /// bad input look the same.
        /// </summary>
        public static int ToInt(this object val, bool checkNumeric = true)
        {
            if (null == val)
                return 0;
            string strVal = val.ToStringTrim();
            if (string.IsNullOrWhiteSpace(strVal))
                return 0;

            // controlla se è numerico
            if (strVal.IsNumeric())
            {
                // esegue il cast
                return int.Parse(strVal);
            }
            // se non è numerico restituisce 0

            return 0;
        }

        /// <summary>
        /// True only when int.Parse accepts the text under the current culture: "12" and "-3" pass,
        /// while "1.5", "abc", "99999999999" (overflow) and null fail.
        /// </summary>
        public static bool IsNumeric(this string str)
        {
            try
            {
                int.Parse(str);
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Null is reported as non-numeric; any other object is judged by its ToString text, which
        /// is not trimmed here.
        /// </summary>
        public static bool IsNumeric(this object str)
        {
            if (null == str)
                return false;
            return IsNumeric(str.ToString());
        }

        /// <summary>
        /// True for an IPv4 address in dotted form, e.g. "192.168.1.10".
        /// </summary>
        public static bool IsValidIP(this string str)
        {
            return !string.IsNullOrWhiteSpace(str) && str.Split('.').Length == 4
                && System.Net.IPAddress.TryParse(str, out var ip) && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        /// <summary>
        /// True for a real calendar date written as yyyymmdd, e.g. "20240131".
        /// </summary>
        public static bool IsValidDate_yyyymmdd(this string str)
        {
            return DateTime.TryParseExact(str, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
        }
    }
}

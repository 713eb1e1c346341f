/*
 * Converts quantities held as arbitrary objects into doubles, accepting either a comma or a dot as
 * decimal separator.
 */
using System;
using System.Globalization;

namespace IMSClient
{
    public static class QtaExtensions
    {
        /// <summary>
        /// Unlike ObjToDbl, null maps to null, but an unparsable value still gives 0.
        /// </summary>
        public static double? ToDblN(this object qta)
        {
            if (qta == null)
                return null;

            return ObjToDbl(qta);
        }

        /// <summary>
        /// Parses with invariant culture after swapping commas for dots, so "1,5" gives 1.5; null,
        /// blank, "0", "." or unparsable text such as "1.234,5" give 0.
        /// </summary>
        public static double ObjToDbl(object qta)
        {
            double result = 0;
            try
            {
                if (qta == null) return 0;
                var str = qta.ToString().Replace(',', '.');
                str = str.Trim();
                if (str == "0") return 0;
                if (str.Length == 0) return 0;
                if (str.Length == 1)
                {
                    if (str[0] == '.') return 0;
                }

                result = double.Parse(str, CultureInfo.InvariantCulture);
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }
    }
}

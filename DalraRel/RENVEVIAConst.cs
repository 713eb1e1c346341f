/*
 * Barcode prefix constants and helpers. A scanned barcode that begins with the '@' separator
 * carries a three-character type prefix, and these helpers test for it or strip it.
 */
using System.Collections.Generic;

namespace DalraRel
{
    public static class RENVEVIAConst
    {
        public const int BARCODE_PREFIX_LEN = 3;
        public const string BARCODE_DOCIN_PREFIX = "@IN";
        public const string BARCODE_DOCOUT_PREFIX = "@OU";

        public const string BARCODE_PRINTER_PREFIX = "@PR";

        public const char RAF_BARCODE_SEP = '@';

        public static bool IsPrinterSet(this string barcode)
        {
            return !string.IsNullOrWhiteSpace(barcode) && barcode.Length > BARCODE_PRINTER_PREFIX.Length && barcode.StartsWith(BARCODE_PRINTER_PREFIX);
        }

        public static bool IsBCTypePrefixed(this string barcode)
        {
            // Checks only the leading '@' and a length over three, not that the prefix is one of
            // BARCODE_PREFIX_LIST.
            return !string.IsNullOrWhiteSpace(barcode) && barcode.Length > BARCODE_PREFIX_LEN && barcode.StartsWith(RAF_BARCODE_SEP.ToString());
        }

        public static string ParseBarcode(string barcode)
        {
            if (!string.IsNullOrWhiteSpace(barcode) && barcode.Length > BARCODE_PREFIX_LEN)
            {
                if (barcode.StartsWith(RAF_BARCODE_SEP.ToString()))
                {
                    // Strips the BARCODE_PREFIX_LEN characters of the prefix from any
                    // separator-prefixed barcode. For example "@IN123" gives "123".
                    return barcode.Substring(BARCODE_PREFIX_LEN);
                }
            }
            // Null, blank, too-short or unprefixed input comes back unchanged, such as "@IN" or
            // "123".
            return barcode;
        }

        public static List<string> BARCODE_PREFIX_LIST = new List<string>() { BARCODE_DOCIN_PREFIX, BARCODE_DOCOUT_PREFIX, BARCODE_PRINTER_PREFIX };
    }
}

/*
 * Turns a scanned string into typed fields by reading its leading prefix: "@IN" and "@OU" carry
 * document data split on '@', and "@PR" carries a printer code. Parse builds the field dictionary
 * that ParsedBarcodeModel stores. The extension methods check, strip or classify the prefix
 * against RENVEVIAConst.BARCODE_PREFIX_LIST and BARCODE_PREFIX_LEN. Parse compares the prefix as
 * written, while GetBCRAFType and HasBarcodePrefix uppercase it first, so a lowercase prefix is
 * recognised by the helpers but gets no fields beyond BUFFER from Parse.
 */
using IMSClient.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using DalraRel;

namespace IMSClient.BarcodeReaders
{
    public static class BarcodeDefs
    {
        /// <summary>
        /// Returns null for blank input. Otherwise BUFFER (the raw code) is always present, and prefix fields are
        /// added on top. Strings of three characters or fewer get no prefix parsing.
        /// </summary>
        public static Dictionary<EN_BARCODE_FIELDS, object> Parse(string barcode)
        {
            // The dictionary is created before the try so the catch block can still return
            // whatever has been added by then.
            Dictionary<EN_BARCODE_FIELDS, object> ret = new Dictionary<EN_BARCODE_FIELDS, object>();
            if (string.IsNullOrWhiteSpace(barcode))
            {
                return null;
            }
            try
            {
                // pfx is null for strings no longer than the prefix length, and the switch below
                // is guarded by the same test, so it never sees a null pfx.
                string pfx = barcode.Length > RENVEVIAConst.BARCODE_PREFIX_LEN ? barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN) : null;

                ret.Add(EN_BARCODE_FIELDS.BUFFER, barcode);

                if (barcode.Length > RENVEVIAConst.BARCODE_PREFIX_LEN)
                {
                    switch (pfx)
                    {
                        case "@IN":
                        case "@OU":
                            barcode = barcode.Remove(0, pfx.Length);
                            // After the prefix the layout is "doctype@yyyymmdd@code". DATADOC is
                            // null unless the date is valid and a code field is also present.
                            string[] values = barcode.Split('@');
                            if (values == null || values.Length == 0)
                            {
                                return ret;
                            }
                            else
                            {
                                // A doctype that ToEnum cannot map falls back to NULL. For
                                // example, a remainder "T@D@ 7 " splits into three parts: if "T"
                                // maps to a non-NULL type, DOCTYPE is that type and NDOC is "7"
                                // after trimming.
                                EN_BARCODE_DOCTYPE dcType = values[0].ToEnum<EN_BARCODE_DOCTYPE>(EN_BARCODE_DOCTYPE.NULL);
                                int? dt = (values.Length > 2 && StringExtensions.IsValidDate_yyyymmdd(values[1])) ? (int?)int.Parse(values[1]) : null;
                                string code = values.Length > 2 ? values[2].Trim() : "";
                                // Document fields are added only for non-product types, and NDOC
                                // is an empty string when fewer than three parts are present.
                                if (dcType != EN_BARCODE_DOCTYPE.NULL)
                                {
                                    ret.Add(EN_BARCODE_FIELDS.DOCTYPE, dcType);
                                    ret.Add(EN_BARCODE_FIELDS.NDOC, code);
                                    ret.Add(EN_BARCODE_FIELDS.DATADOC, dt);
                                }
                                else
                                {
                                    // With a NULL doctype no document fields are added, so both
                                    // this return and the break below end with only BUFFER in the
                                    // result.
                                    if (values.Length == 1)
                                    {
                                        return ret;
                                    }
                                }
                            }
                            break;
                        // Everything after the prefix, trimmed, becomes PRINTERID. It can be an
                        // empty string when only whitespace follows the prefix.
                        case "@PR":
                            string printerCode = barcode.Remove(0, pfx.Length).Trim();
                            ret.Add(EN_BARCODE_FIELDS.PRINTERID, printerCode);
                            break;
                    }
                }
                
                return ret;
            }
            catch (Exception ex)
            {
                // On a parse error the fields gathered so far are still returned, at minimum
                // BUFFER.
                App.TrackError(ex);
                return ret;
            }
        }

        /// <summary>
        /// Strips the prefix only when HasBarcodePrefix recognises it. Otherwise the input is
        /// returned unchanged, including null or blank values.
        /// </summary>
        public static string RemoveBCRAFPrefix(this string barcode)
        {
            if (!string.IsNullOrWhiteSpace(barcode) && barcode.HasBarcodePrefix())
            {
                return barcode.Remove(0, RENVEVIAConst.BARCODE_PREFIX_LEN);
            }
            return barcode;
        }

        /// <summary>
        /// Maps the uppercased prefix to a barcode type. A prefix that is in BARCODE_PREFIX_LIST
        /// but is not one of these three cases still yields NULL.
        /// </summary>
        public static EN_BARCODE_TYPE GetBCRAFType(this string barcode)
        {
            if (!string.IsNullOrWhiteSpace(barcode) && barcode.HasBarcodePrefix())
            {
                switch (barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN).ToUpper())
                {
                    case "@IN": return EN_BARCODE_TYPE.BCDOCIN;
                    case "@OU": return EN_BARCODE_TYPE.BCDOCOUT;
                    case "@PR": return EN_BARCODE_TYPE.BCPRT;
                    default: return EN_BARCODE_TYPE.NULL;
                }
            }
            return EN_BARCODE_TYPE.NULL;
        }
        /// <summary>
        /// Extension-method form of Parse, used by both ParsedBarcodeModel constructors.
        /// </summary>
        public static Dictionary<EN_BARCODE_FIELDS, object> ParseBarcode(this string barcode)
        {
            return Parse(barcode);
        }

        /// <summary>
        /// The length must be strictly greater than the prefix length, so a string made of the
        /// prefix alone returns false.
        /// </summary>
        public static bool HasBarcodePrefix(this string barcode)
        {
            if (!string.IsNullOrWhiteSpace(barcode) && barcode.Length > RENVEVIAConst.BARCODE_PREFIX_LEN)
            {
                string pfx = barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN)?.ToUpper();
                return RENVEVIAConst.BARCODE_PREFIX_LIST.Contains(pfx);
            }
            return false;
        }
    }
}

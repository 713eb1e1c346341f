/*
 * Extends a scan model with the field dictionary from BarcodeDefs.Parse, built either from a
 * scanned BarcodeModel or from a raw string. It adds helpers that read the type prefix and the
 * parsed printer code.
 */
using IMSClient.Helpers;
using DalraRel;
using System;
using System.Collections.Generic;

namespace IMSClient.BarcodeReaders
{
    public class ParsedBarcodeModel : BarcodeModel
    {
        public Dictionary<EN_BARCODE_FIELDS, object> Vals { get; private set; }

        public bool IsTypePrefixed => Data == null ? false : RENVEVIAConst.IsBCTypePrefixed(Data);

        public bool IsParsed => Vals != null && Vals.Count > 0;

        /// <summary>
        /// Drops the first BARCODE_PREFIX_LEN characters only when IsBCTypePrefixed reports a
        /// prefix; otherwise Data is returned whole.
        /// </summary>
        public string UntypedBarcode => !IsTypePrefixed ? Data : Data?.Substring(RENVEVIAConst.BARCODE_PREFIX_LEN);
        public bool IsPrinterSet => IsParsed && Vals.ContainsKey(EN_BARCODE_FIELDS.PRINTERID);
        public string ParsedPrinterCode => !IsParsed || !Vals.ContainsKey(EN_BARCODE_FIELDS.PRINTERID) ? null : Vals[EN_BARCODE_FIELDS.PRINTERID].ToString();

        public ParsedBarcodeModel(BarcodeModel barcodeModel)
        {
            // A null argument, as from event args built without a scan, leaves an empty model.
            if (barcodeModel == null)
                return;
            Data = barcodeModel.Data;
            TimeStamp = barcodeModel.TimeStamp;
            SymbologyName = barcodeModel.SymbologyName;
            SymbologyType = barcodeModel.SymbologyType;
            ErrorMessage = barcodeModel.ErrorMessage;
            if (barcodeModel != null && barcodeModel.Success)
            {
                // For CODE39 scans, every "%V" is replaced with "@" before parsing, so the '@'
                // prefixes and separators that Parse looks for are present.
                if(SymbologyName.ToUpper() == "CODE39")
                {
                    Data = Data.Replace("%V", "@");
                }
                Vals = BarcodeDefs.ParseBarcode(Data);
            }
        }
        /// <summary>
        /// Parses unconditionally and stamps the current time. Blank input makes Parse return null,
        /// so Vals is null and IsParsed is false.
        /// </summary>
        public ParsedBarcodeModel(string barcode)
        {
            Data = barcode;
            Vals = BarcodeDefs.ParseBarcode(Data);
            TimeStamp = DateTime.Now;
        }

        public static ParsedBarcodeModel Parse(BarcodeReaderEventArgs args)
        {
            return new ParsedBarcodeModel(args.BC);
        }
    }
}

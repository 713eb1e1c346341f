// Stand-in for the Opticon scanner SDK jar (com.extbcr.scannersdk: BarcodeData, CodeID and the
// binding's ReadDataEventArgs), compiled into ZalraBex: one read, its symbology numbering and names.
using System;

namespace Com.Extbcr.Scannersdk
{
    public class BarcodeData : Java.Lang.Object
    {
        internal BarcodeData(string text, int codeId)
        {
            Text = text;
            CodeID = codeId;
        }

        public string Text { get; }
        public int CodeID { get; }
    }

    public class CodeID : Java.Lang.Object
    {
        // Numbered as the Opticon wedge's barcode_type (IMSClient.Droid's BarcodeScanReceiver.SymbologyDict).
        static readonly string[] names =
        {
            "Unknown", "CODE39", "DISCRETE25", "MATRIX25", "INTERLEAVED25", "CODABAR", "CODE93", "CODE128",
            "UPCA", "UPCE", "EAN13", "EAN8", "MSI", "GS1_14", "GS1_LIMIT", "GS1_EXP", "PDF417", "DATAMATRIX",
            "MAXICODE", "TRIOPTIC", "CODE32", "MICROPDF417", "QRCODE", "AZTEC", "POSTAL_PLANET",
            "POSTAL_POSTNET", "POSTAL_4STATE", "POSTAL_ROYALMAIL", "POSTAL_AUSTRALIAN", "POSTAL_KIX",
            "POSTAL_JAPAN", "GS1_128", "MICRO_QR", "UPCE1", "KOREAN35",
        };

        /// <summary>The symbology's name, "Unknown" for a code it does not know.</summary>
        public static string CodeIDtoString(int codeId) => codeId > 0 && codeId < names.Length ? names[codeId] : names[0];

        internal static int FromName(string name)
        {
            int i = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? 0 : i;
        }
    }

    public class ReadDataEventArgs : EventArgs
    {
        public ReadDataEventArgs(BarcodeData p0) => P0 = p0;

        public BarcodeData P0 { get; }
    }
}

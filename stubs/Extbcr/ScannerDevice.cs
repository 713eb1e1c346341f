// Stand-in for the Opticon scanner device itself (not part of the SDK jar), compiled into ZalraBex:
// pulling the trigger. A launcher or a test calls Scan; each BarcodeManager that is initialised and
// has a listener gets OnReadData, on the caller's thread, as the SDK's callback thread would call it.
using System;

namespace Com.Extbcr.Scannersdk
{
    public static class ScannerDevice
    {
        /// <summary>Reads TEXT as symbology CODEID; returns how many listeners got it (0: nobody listens).</summary>
        public static int Scan(string text, int codeId)
        {
            var listeners = BarcodeManager.ActiveListeners();
            foreach (var listener in listeners) listener.OnReadData(new BarcodeData(text, codeId));
            return listeners.Count;
        }

        /// <summary>Same, by the name CodeID.CodeIDtoString gives (case ignored); an unknown name reads as code 0.</summary>
        public static int Scan(string text, string symbology) => Scan(text, CodeID.FromName(symbology));
    }
}

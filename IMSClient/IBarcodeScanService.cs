/*
 * Offers the same scanning surface as the _OPT contract but without Init and Pause, so readiness
 * is only visible through IsReaderReady.
 */
using System.ComponentModel;

namespace IMSClient
{
    public interface IBarcodeScanService
    {
        PropertyChangedEventHandler ScanDataCollected { get; set; }
        string DataReceived { get; set; }
        string BarcodeType { get; set; }
        bool IsReaderReady { get; }
        void StartScan();

        void StopScan();
    }
}

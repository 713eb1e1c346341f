/*
 * Scanner service contract with explicit Init and Pause as well as start and stop scanning. Scan
 * text and type are exposed as properties, and listeners are notified through a settable
 * PropertyChangedEventHandler.
 */
namespace IMSClient
{
    public interface IBarcodeReaderService_OPT
    {
        System.ComponentModel.PropertyChangedEventHandler ScanDataCollected { get; set; }
        string DataReceived { get; set; }
        string BarcodeType { get; set; }
        bool IsReaderReady { get; }

        void Init();

        void Pause();

        void StartScan();
        void StopScan();

    }
}

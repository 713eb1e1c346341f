using System;
using IMSClient.BarcodeReaders;
using Xamarin.Forms;

namespace IMSClient
{
    /// <summary>
    /// A scan raised by a platform scanner service: its data and barcode type.
    /// </summary>
    public class BarcodeScannerEventArgs : BarcodeReaderEventArgs
    {
        public BarcodeScannerEventArgs(string data, string barcodeType)
        {
            BC = new BarcodeModel { Data = data, SymbologyName = barcodeType ?? "", TimeStamp = DateTime.Now };
        }
    }

    /// <summary>
    /// Scanner of the devices that deliver their scans by broadcast (Zebra, Alps): the platform's
    /// IBarcodeScanService, which starts listening when it is created.
    /// </summary>
    public class BarcodeScanService
    {
        readonly IBarcodeScanService _service = DependencyService.Get<IBarcodeScanService>();

        public event EventHandler<BarcodeScannerEventArgs> EventDataRead;

        /// <summary>
        /// The service keeps one handler, so a new wrapper takes over from the previous one.
        /// </summary>
        public BarcodeScanService()
        {
            _service.ScanDataCollected = (s, e) => EventDataRead?.Invoke(this, new BarcodeScannerEventArgs(_service.DataReceived, _service.BarcodeType));
        }

        public bool IsReaderReady => _service.IsReaderReady;

        public void StopScan() => _service.StopScan();
    }

    /// <summary>
    /// Scanner of the Opticon devices, through the platform's IBarcodeReaderService_OPT.
    /// </summary>
    public class BarcodeReader_OPT
    {
        readonly IBarcodeReaderService_OPT _service = DependencyService.Get<IBarcodeReaderService_OPT>();

        public event EventHandler<BarcodeScannerEventArgs> EventDataRead;

        /// <summary>
        /// The service keeps one handler, so a new wrapper takes over from the previous one.
        /// </summary>
        public BarcodeReader_OPT()
        {
            _service.ScanDataCollected = (s, e) => EventDataRead?.Invoke(this, new BarcodeScannerEventArgs(_service.DataReceived, _service.BarcodeType));
        }

        public bool IsReaderReady => _service.IsReaderReady;

        public void Init() => _service.Init();

        public void Pause() => _service.Pause();

        public void StopScan() => _service.StopScan();
    }
}

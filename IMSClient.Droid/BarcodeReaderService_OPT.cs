/*
 * Drives an SDK-managed barcode engine through its BarcodeManager and forwards each decoded label
 * to shared static fields and a static change event. The static Init(context) must run before the
 * constructor, which builds the manager with that context and wires BarcodeScannerEvents callbacks
 * to private handlers. The instance Init then starts the engine and attaches the listener. Connect
 * and disconnect callbacks keep bcrServerConnect current, and that flag gates every StopDecode
 * call. Pause detaches and deinitializes the engine, so Init has to run again before more reads
 * arrive. StartScan and StopScan do not use the SDK; they broadcast the intent actions held in
 * BarcodeScanReceiver.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Extbcr.Scannersdk;
using IMSClient.Droid;

namespace IMSClient.Droid
{
    public class BarcodeReaderService_OPT : IBarcodeReaderService_OPT
    {
        /// <summary>
        /// Set only by the static Init and read by the constructor and by the broadcasts in
        /// StartScan and StopScan, so a manager built before Init receives a null context.
        /// </summary>
        static Context _context = null;
        public static BarcodeReaderService_OPT SCANNER;

        /// <summary>
        /// Static, so constructing another instance replaces the manager for every instance,
        /// including ones that already ran Init.
        /// </summary>
        private static Com.Extbcr.Scannersdk.BarcodeManager BMOpticon;
        private static BarcodeScannerEvents bcrScannerEvents;

        /// <summary>
        /// True between the engine's connect and disconnect callbacks; StopDecode and StopTrigger
        /// are only called while it is set.
        /// </summary>
        public bool bcrServerConnect = false;

        private bool _bRegistered = false;

        /// <summary>
        /// The backing fields are static, so DataReceived, IsReaderReady and BarcodeType hold one
        /// value shared by every instance.
        /// </summary>
        static string _DataReceived;
        public string DataReceived { get => _DataReceived; set => _DataReceived = value; }

        static bool _IsReaderReady;
        public bool IsReaderReady { get => _IsReaderReady; set => _IsReaderReady = value; }

        static string _BarcodeType;
        public string BarcodeType { get => _BarcodeType; set => _BarcodeType = value; }

        /// <summary>
        /// Static event exposed through an instance property; assigning ScanDataCollected replaces
        /// all existing subscribers rather than adding one.
        /// </summary>
        public static event PropertyChangedEventHandler _ScanDataCollected;
        public PropertyChangedEventHandler ScanDataCollected { get => _ScanDataCollected; set => _ScanDataCollected = value; }

        public static void Init(Android.Content.Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Stores text and symbology before raising the event, so a handler can read them back
        /// through the properties; the property name passed is always "Data".
        /// </summary>
        private void ScanDataReceived(StatusEventArgs data)
        {
            DataReceived = data.Data;
            BarcodeType = data.BarcodeType;
            _ScanDataCollected?.Invoke(this, new PropertyChangedEventArgs("Data"));
        }

        public void StartScan()
        {
            try
            {
                // The action string comes from BarcodeScanReceiver's static configuration, which
                // BarcodeScanService.SetDeviceScanConfigType fills; this class never sets it.
                var intent = new Intent(BarcodeScanReceiver.INTENT_START_SCAN);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void StopScan()
        {
            try
            {
                var intent = new Intent(BarcodeScanReceiver.INTENT_STOP_SCAN);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void Pause()
        {
            try
            {
                // With no manager there is nothing to stop or release.
                if (BMOpticon == null) return;
                // Decode and trigger are stopped only while the engine reports a connection.
                if (bcrServerConnect)
                {
                    BMOpticon.StopDecode();
                    BMOpticon.StopTrigger();
                }
                // After RemoveListener and Deinit, no callbacks reach this instance until Init
                // runs again.
                BMOpticon.RemoveListener();
                BMOpticon.Deinit();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public BarcodeReaderService_OPT()
        {
            BMOpticon = new Com.Extbcr.Scannersdk.BarcodeManager(_context);
            bcrScannerEvents = new BarcodeScannerEvents();

            // Each new BarcodeScannerEvents object starts with no subscribers, so these handlers
            // are attached exactly once per instance.
            bcrScannerEvents.OnTimeoutEvent += _bcrScannerEvents_OnTimeoutEvent;
            bcrScannerEvents.OnConnectEvent += _bcrScannerEvents_OnConnectEvent;
            bcrScannerEvents.OnDisconnectEvent += _bcrScannerEvents_OnDisconnectEvent;
            bcrScannerEvents.OnStartEvent += _bcrScannerEvents_OnStartEvent;
            bcrScannerEvents.OnStopEvent += _bcrScannerEvents_OnStopEvent;
            bcrScannerEvents.OnReadDataEvent += _bcrScannerEvents_OnReadDataEvent;
        }

        public void Init()
        {
            try
            {
                // Init must precede AddListener; if Init throws, the listener is not added and the
                // error is only tracked.
                BMOpticon.Init();
                BMOpticon.AddListener(bcrScannerEvents);
            }
            catch(Exception ex)
            {
                App.TrackError(ex);
            }
        }

        private void _bcrScannerEvents_OnTimeoutEvent(object sender, EventArgs e)
        {
            // A timeout ends the current decode only when connected.
            if (bcrServerConnect) BMOpticon.StopDecode();
        }

        private void _bcrScannerEvents_OnConnectEvent(object sender, EventArgs e)
        {
            bcrServerConnect = true;
        }

        private void _bcrScannerEvents_OnDisconnectEvent(object sender, EventArgs e)
        {
            bcrServerConnect = false;
        }

        private void _bcrScannerEvents_OnStartEvent(object sender, EventArgs e)
        {
        }

        private void _bcrScannerEvents_OnStopEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// BarcodeScannerEvents.OnReadData wraps the SDK's BarcodeData in ReadDataEventArgs, so the
        /// cast below holds for events it raises; the numeric code id is turned into a name before
        /// publishing.
        /// </summary>
        private void _bcrScannerEvents_OnReadDataEvent(object sender, EventArgs bcrData)
        {
            var readData = (ReadDataEventArgs)bcrData;
            var dataText = readData.P0.Text;
            var codeID = CodeID.CodeIDtoString(readData.P0.CodeID);


            ScanDataReceived(new StatusEventArgs(dataText, codeID));

            // Decoding is stopped after each read, so one decode session yields one label.
            if (bcrServerConnect) BMOpticon.StopDecode();
        }
    }


    /// <summary>
    /// Java-side listener object the SDK calls back; each callback re-raises a matching managed
    /// event for BarcodeReaderService_OPT to handle.
    /// </summary>
    public class BarcodeScannerEvents : Java.Lang.Object, IEventListener
    {
        public event EventHandler OnTimeoutEvent;
        public event EventHandler OnConnectEvent;
        public event EventHandler OnDisconnectEvent;
        public event EventHandler OnStartEvent;
        public event EventHandler OnStopEvent;
        public event EventHandler OnReadDataEvent;

        public void OnTimeout()
        {
            OnTimeoutEvent.Invoke(this, EventArgs.Empty);
        }
        public void OnConnect()
        {
            OnConnectEvent.Invoke(this, EventArgs.Empty);
        }
        public void OnDisconnect()
        {
            OnDisconnectEvent.Invoke(this, EventArgs.Empty);
        }
        public void OnStart()
        {
            OnStartEvent.Invoke(this, EventArgs.Empty);
        }
        public void OnStop()
        {
            OnStopEvent.Invoke(this, EventArgs.Empty);
        }
        public void OnReadData(BarcodeData bcrData)
        {
            // Wraps the SDK's BarcodeData so it can travel through a plain EventHandler; the
            // subscriber casts the args back.
            OnReadDataEvent.Invoke(this, new ReadDataEventArgs(bcrData));
        }
        /// <summary>
        /// Image buffers are accepted and ignored.
        /// </summary>
        public void OnImgBuffer(byte[] p0, int p1)
        {
        }
    }
}

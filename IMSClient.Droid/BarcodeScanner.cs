/*
 * Configures an intent-based barcode scanner for the device's manufacturer and turns its
 * broadcasts into DataReceived, BarcodeType and a change event. The static Init(context) must run
 * first. The constructor then makes the instance the static SCANNER and calls Init, which copies
 * the manufacturer's IntentClass strings into BarcodeScanReceiver's static fields, creates the
 * receiver, subscribes to its scanDataReceived and registers it. Each received scan first
 * broadcasts the stop action, then stores the data. StartScan and StopScan only broadcast the
 * configured actions, and DisposeScanner, which the receiver calls when disposed, stops scanning
 * and unregisters through SCANNER.
 */
using Android.Content;
using IMSClient.Droid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IMSClient.Droid
{
    public class BarcodeScanService : IBarcodeScanService
    {
        /// <summary>
        /// Static and set only by the static Init; RegisterScan, StartScan and StopScan use it, and
        /// Enable skips registration while it is null.
        /// </summary>
        static Android.Content.Context _context = null;
        bool _bRegistered = false;
        /// <summary>
        /// Static, so a second instance replaces the receiver the first one registered, and
        /// UnregisterScan removes whichever receiver is current.
        /// </summary>
        static BarcodeScanReceiver _broadcastReceiver = null;
        /// <summary>
        /// Last constructed instance; DisposeScanner acts on it.
        /// </summary>
        public static BarcodeScanService SCANNER;

        string PackageName { get => _context.PackageName; }
        /// <summary>
        /// Per-manufacturer action, category and extra keys. Fields an entry omits stay null and
        /// are copied as null, e.g. the first entry has no start or stop action and no source tag.
        /// </summary>
        static readonly Dictionary<EN_MANUFACTORER, IntentClass> IntentDefs = new Dictionary<EN_MANUFACTORER, IntentClass>()
            {
                {//// HONEYWELL
                    EN_MANUFACTORER.HONEYWELL,
                    new IntentClass
                    {
                        INTENT_CATEGORY = "com.opticon.decode.wedge.category",
                        INTENT_REGISTER_SCAN = "com.opticon.decode.wedge.action",
                        DATA_STRING_TAG1 = "com.opticon.decode.intentwedge.barcode_data",
                        LABEL_TYPE_TAG = "com.opticon.decode.intentwedge.barcode_type",
                        INTENT_CONFIG_SCAN = "",
                    }
                   
                },
                //////// ZEBRA (MOTOROLA)
                {
                    EN_MANUFACTORER.ZEBRA,
                    new IntentClass
                    {
                        SOURCE_TAG = "com.motorolasolutions.emdk.datawedge.source",
                        INTENT_CATEGORY =  Intent.CategoryDefault,
                        INTENT_REGISTER_SCAN = "barcodescanner.RECVR",
                        DATA_STRING_TAG1 = "com.solutions.emdk.datawedge.data_string",
                        LABEL_TYPE_TAG = "com.motorolasolutions.emdk.datawedge.label_type",
                        INTENT_START_SCAN = "nlscan.action.SCANNER_TRIG",
                        INTENT_STOP_SCAN = "nlscan.action.STOP_SCAN",
                        INTENT_CONFIG_SCAN = "ACTION_BAR_SCANCFG",
                }

                },

    //            ////// Nlscan NuLink
                {
                    EN_MANUFACTORER.ALPS,
                    new IntentClass
                    {
                        INTENT_CATEGORY = "android.intent.category.DEFAULT",
                        INTENT_REGISTER_SCAN = "nlscan.action.SCANNER_RESULT",
                        DATA_STRING_TAG1 = "CAN_BARCODE1",
                        DATA_STRING_TAG2 = "CAN_BARCODE2",
                        LABEL_TYPE_TAG = "SCAN_BARCODE_TYPE",
                        SCAN_STATE = "SCAN_STATE",
                        INTENT_START_SCAN = "nlscan.action.SCANNER_TRIG",
                        INTENT_STOP_SCAN = "nlscan.action.STOP_SCAN",
                        INTENT_CONFIG_SCAN = "ACTION_BAR_SCANCFG",
                    }
                },
            };

        static string _DataReceived;
        public string DataReceived { get => _DataReceived; set => _DataReceived = value; }

        static bool _IsReaderReady = false;
        public bool IsReaderReady { get => _IsReaderReady; set => _IsReaderReady = value; }

        static string _BarcodeType;
        public string BarcodeType { get => _BarcodeType; set => _BarcodeType = value; }

        public static event PropertyChangedEventHandler _ScanDataCollected;
        public PropertyChangedEventHandler ScanDataCollected { get => _ScanDataCollected; set => _ScanDataCollected = value; }

        /// <summary>
        /// Must run before any instance is constructed, because the constructor registers the
        /// receiver with this context.
        /// </summary>
        public static void Init(Android.Content.Context context)
        {
            _context = context;
            var man = App.MANUFACTORER;
        }

        /// <summary>
        /// Constructing an instance performs the whole setup, so there is no separate start call;
        /// the newest instance becomes SCANNER.
        /// </summary>
        public BarcodeScanService()
        {
            SCANNER = this;
            SCANNER.Init();
        }

        /// <summary>
        /// Stores data and type before raising the event, so subscribers can read them through the
        /// shared static properties.
        /// </summary>
        private void ScanDataReceived(StatusEventArgs data)
        {
            DataReceived = data.Data;
            BarcodeType = data.BarcodeType;
            _ScanDataCollected?.Invoke(this, new PropertyChangedEventArgs("Data"));
        }

        public void Init()
        {
            try
            {
                // Must come before registration, because RegisterScan builds its filter from the
                // action this copies.
                SetDeviceScanConfigType();

                _broadcastReceiver = new BarcodeScanReceiver();
                // A new receiver gets this handler once; the stop action is broadcast before the
                // scan data is published.
                _broadcastReceiver.scanDataReceived += (object s, StatusEventArgs scanData) =>
                {
                    StopScan();
                    ScanDataReceived(scanData);
                };

                Enable();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void SetDeviceScanConfigType()
        {
            try
            {
                // An unknown manufacturer is tracked as an error and returns without touching the
                // receiver's fields, so registration later uses whatever action is already there.
                if (!IntentDefs.ContainsKey(App.MANUFACTORER)) { App.TrackError(new Exception("No barcode defs found")); return; }
                var def = IntentDefs[App.MANUFACTORER];

                BarcodeScanReceiver.IntentAction = def.INTENT_REGISTER_SCAN;
                BarcodeScanReceiver.IntentCategory = def.INTENT_CATEGORY;
                BarcodeScanReceiver.DATA_STRING_TAG = def.DATA_STRING_TAG1;
                BarcodeScanReceiver.LABEL_TYPE_TAG = def.LABEL_TYPE_TAG;
                // A null SCAN_STATE makes the receiver treat every scan state as "ok".
                BarcodeScanReceiver.SCAN_STATE = def.SCAN_STATE;
                BarcodeScanReceiver.SOURCE_TAG = def.SOURCE_TAG;
                BarcodeScanReceiver.INTENT_START_SCAN = def.INTENT_START_SCAN;
                BarcodeScanReceiver.INTENT_STOP_SCAN = def.INTENT_STOP_SCAN;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Register the scan receiver and mark the reader as ready.
        /// </summary>
        public void Enable()
        {
            try
            {
                // Registration needs both the receiver and the context; IsReaderReady is set true
                // below whether or not this branch ran.
                if (_broadcastReceiver != null && _context != null)
                {
                    RegisterScan();

                    // Only this manufacturer gets the scan-mode broadcast, sent after
                    // registration.
                    if (App.MANUFACTORER == EN_MANUFACTORER.ALPS) ConfigNewLandScan();
                }

                IsReaderReady = true;
            }
            catch (Exception ex)
            {
                IsReaderReady = false;
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Register a broadcast receiver to receive barcode scans. 
        /// If you want to receive broadcasts from multiple Actions, you need a matching number of IntentFilters.
        /// </summary>
        private void RegisterScan()
        {
            try
            {
                // The filter matches only IntentAction; a blank category is left off so the filter
                // does not require one.
                var intentFilter = new Android.Content.IntentFilter(BarcodeScanReceiver.IntentAction);
                if (!string.IsNullOrWhiteSpace(BarcodeScanReceiver.IntentCategory)) intentFilter.AddCategory(BarcodeScanReceiver.IntentCategory);
                // A failure here is tracked inside this method and not rethrown, so Enable still
                // marks the reader ready.
                _context.RegisterReceiver(_broadcastReceiver, intentFilter);
                _bRegistered = true;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public static void DisposeScanner()
        {
            try
            {
                // Does nothing when no instance was ever constructed.
                if (SCANNER != null)
                {
                    SCANNER.StopScan();
                    SCANNER.UnregisterScan();
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        private void UnregisterScan()
        {
            // Unregisters the current static receiver; IsReaderReady is cleared only when that
            // call returns normally, otherwise the exception reaches DisposeScanner's catch.
            _context.UnregisterReceiver(_broadcastReceiver);
            IsReaderReady = false;
        }

        private void ConfigNewLandScan()
        {
            try
            {
                // Sent on the same action the receiver listens for, carrying the two configuration
                // extras.
                Intent intent = new Intent(BarcodeScanReceiver.IntentAction);
                intent.PutExtra("EXTRA_SCAN_MODE", 3);
                intent.PutExtra("EXTRA_SCAN_NOTY_SND", 1);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void StartScan()
        {
            try
            {
                // The action comes from the manufacturer definition copied in
                // SetDeviceScanConfigType.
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
                // Also sent before every received scan is published, and by DisposeScanner.
                var intent = new Intent(BarcodeScanReceiver.INTENT_STOP_SCAN);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
    }

    /// <summary>
    /// Plain holder for one manufacturer's intent strings; unset fields stay null.
    /// </summary>
    class IntentClass
    {
        public string SOURCE_TAG;

        public string INTENT_CATEGORY;
        public string INTENT_REGISTER_SCAN;
        public string INTENT_START_SCAN;
        public string INTENT_STOP_SCAN;

        public string DATA_STRING_TAG1;
        public string DATA_STRING_TAG2;

        public string INTENT_CONFIG_SCAN;

        public string LABEL_TYPE_TAG;
        public string SCAN_STATE;
    }
}

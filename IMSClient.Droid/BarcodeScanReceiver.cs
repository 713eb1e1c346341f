/*
 * Receives scanner broadcasts, turns each into a StatusEventArgs with the label text and a
 * readable symbology name, and raises scanDataReceived. The intent actions and extra keys are
 * static fields that BarcodeScanService fills for the current device before it registers an
 * instance, so the receiver depends on that configuration step. Intents whose action matches
 * IntentAction are parsed field by field. Any other intent, or one whose parsing throws, is
 * forwarded with its data string and no type. Disposing an instance also stops and unregisters the
 * shared scanner service.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using Android.Media;
using Android.OS;
using Java.IO;
using System.ComponentModel;

namespace IMSClient.Droid
{
    [BroadcastReceiver]
    public class BarcodeScanReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Extra keys read from each intent; they are set per device by
        /// BarcodeScanService.SetDeviceScanConfigType and left null for devices whose definition
        /// omits them.
        /// </summary>
        public static string SOURCE_TAG;
        public static string LABEL_TYPE_TAG;
        public static string DATA_STRING_TAG;

        /// <summary>
        /// Action the receiver both filters on and accepts in OnReceive; IntentCategory is added to
        /// the filter only when it is not blank.
        /// </summary>
        public static string IntentAction;
        public static string IntentCategory;
        /// <summary>
        /// Actions broadcast to start or stop the hardware scan, used by both scanner service
        /// classes.
        /// </summary>
        public static string INTENT_START_SCAN;
        public static string INTENT_STOP_SCAN;

        /// <summary>
        /// Key of a scan-state extra; when null, the state is taken as "ok" without reading the
        /// intent.
        /// </summary>
        public static string SCAN_STATE = null;

        /// <summary>
        /// Assigning ScanDataCollected replaces the static event's subscribers rather than adding
        /// one.
        /// </summary>
        public static event PropertyChangedEventHandler _ScanDataCollected;
        public PropertyChangedEventHandler ScanDataCollected { get => _ScanDataCollected; set => _ScanDataCollected = value; }
        public event EventHandler<StatusEventArgs> OnScanDataCollected;
        public event EventHandler<string> OnStatusChanged;
        /// <summary>
        /// The event OnReceive raises; BarcodeScanService subscribes to it.
        /// </summary>
        public event EventHandler<StatusEventArgs> scanDataReceived;

        /// <summary>
        /// Maps the numeric label-type string sent with a scan to a symbology name, e.g. "7"
        /// becomes "CODE128"; keys are strings because the extra is read as a string. A code
        /// missing from the table, such as "40", is passed on unchanged.
        /// </summary>
        public static Dictionary<string, string> SymbologyDict = new Dictionary<string, string>()
        {
            { "1", "CODE39" },
            { "2", "DISCRETE25" },
            { "3", "MATRIX25" },
            { "4", "INTERLEAVED25" },
            { "5", "CODABAR" },

            { "6", "CODE93" },
            { "7", "CODE128" },
            { "8", "UPCA" },
            { "9", "UPCE" },
            { "10", "EAN13" },
            { "11", "EAN8" },
            { "12", "MSI" },
            { "13", "GS1_14" },
            { "14", "GS1_LIMIT" },
            { "15", "GS1_EXP" },
            { "16", "PDF417" },
            { "17", "DATAMATRIX" },
            { "18", "MAXICODE" },
            { "19", "TRIOPTIC" },
            { "20", "CODE32" },
            { "21", "MICROPDF417" },
            { "22", "QRCODE" },
            { "23", "AZTEC" },
            { "24", "POSTAL_PLANET" },
            { "25", "POSTAL_POSTNET" },
            { "26", "POSTAL_4STATE" },
            { "27", "POSTAL_ROYALMAIL" },
            { "28", "POSTAL_AUSTRALIAN" },
            { "29", "POSTAL_KIX" },
            { "30", "POSTAL_JAPAN" },
            { "31", "GS1_128" },
            { "32", "MICRO_QR" },
            { "33", "UPCE1" },
            { "34", "KOREAN35" },
            { "35", "MAX_CODE_ID" },
            { "49", "EXT" },
            { "50", "UPCA_ADDON2" },
            { "51", "UPCE_ADDON2" },
            { "52", "EAN13_ADDON2" },
            { "53", "EAN8_ADDON2" },
            { "54", "UPCA_ADDON5" },
            { "55", "UPCE_ADDON5" },
            { "56", "EAN13_ADDON5" },
            { "57", "EAN8_ADDON5" },
            { "58", "ISSN" },
            { "59", "ISBN" },
            { "60", "UPCE1_ADDON2" },
            { "61", "UPCE1_ADDON5" },
            { "62", "ISBT_128" },
            { "63", "CODE39_FULLASCII" },
            { "64", "UPC_A" },
            { "65", "UPC_A_ADD2" },
            { "66", "UPC_A_ADD5" },
            { "67", "UPC_E" },
            { "68", "UPC_E_ADD2" },
            { "69", "UPC_E_ADD5" },
            { "70", "EAN_13" },
            { "71", "EAN_13_ADD2" },
            { "72", "EAN_13_ADD5" },
            { "73", "EAN_8" },
            { "74", "EAN_8_ADD2" },
            { "75", "EAN_8_ADD5" },
            { "76", "Code39" },
            { "77", "Code39_Full_ASCII" },
            { "78", "Italian_Pharmaceutical" },
            { "79", "Codabar" },
            { "80", "Codabar_ABC" },
            { "81", "Codabar_CX" },
            { "82", "Industrial_2of5" },
            { "83", "Interleaved_2of5" },
            { "84", "S_Code" },
            { "85", "Matrix_2of5" },
            { "86", "Chinese_Post" },
            { "87", "IATA" },
            { "88", "MSI_Plessey" },
            { "89", "Telepen" },
            { "90", "UK_Plessey" },
            { "91", "Code_128" },
            { "92", "Code_93" },
            { "93", "Code_11" },
            { "94", "Korean_Postal" },
            { "95", "Intelligent_Mail" },
            { "96", "POSTNET" },
            { "97", "GS1_Databar" },
            { "98", "CC_A" },
            { "99", "CC_B" },
            { "100", "CC_C" },
            { "101", "Codablock_F" },
            { "102", "DataMatrix" },
            { "103", "Aztec" },
            { "104", "Chinese_Sensible" },
            { "105", "QR_code" },
            { "106", "Micro_QR_Code" },
            { "107", "Maxi_Code" },
            { "108", "MicroPDF417" },
            { "109", "OCR" }
        };
        public override void OnReceive(Context context, Android.Content.Intent i)
        {
            try
            {
                // A null action throws here and ends in the catch branch.
                if (i.Action.Equals(IntentAction))
                {
                    string data = "";
                    string labelType = "";

                    string source = i.GetStringExtra(SOURCE_TAG);
                    // Intents without a source extra are treated as coming from the scanner.
                    if (source == null) source = "scanner";
                    string rawScanData = i.GetStringExtra(DATA_STRING_TAG);
                    int dataLength = 0;
                    if (rawScanData != null) dataLength = rawScanData.Length;
                    string scanState = SCAN_STATE != null ? i.GetStringExtra(SCAN_STATE) : "ok";

                    // Only scanner-sourced intents with non-empty data fill data and labelType.
                    // Otherwise both stay empty strings and the event still fires, e.g. a matching
                    // intent with no data extra yields StatusEventArgs("", "").
                    if (source.Equals("scanner") && (rawScanData != null && rawScanData.Length > 0))
                    {
                        //We have barcode scan data
                        labelType = i.GetStringExtra(LABEL_TYPE_TAG);
                        if (labelType != null && labelType.Length > 0)
                        {
                            // A known code is replaced by its name, e.g. "22" becomes "QRCODE"; an
                            // unknown one such as "40" stays "40".
                            if (SymbologyDict.ContainsKey(labelType)) labelType = SymbologyDict[labelType];
                        }
                        else labelType = "Unknown";
                        // An empty or absent type has already become "Unknown" at this point.
                        data = rawScanData;
                    }

                    scanDataReceived?.Invoke(this, new StatusEventArgs(data, labelType));
                }
                else
                {
                    // Intents with another action are passed through with their data URI string
                    // and a null type.
                    scanDataReceived?.Invoke(this, new StatusEventArgs(i.DataString, null));
                }
            }
            catch (Exception ex)
            {
                // The event is raised before the error is tracked, so subscribers still get a
                // callback after a parsing failure.
                scanDataReceived?.Invoke(this, new StatusEventArgs(i.DataString, null));
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Disposal stops and unregisters the shared BarcodeScanService scanner through its static
        /// SCANNER, not just this receiver.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BarcodeScanService.DisposeScanner();
            base.Dispose(disposing);
        }
    }
}

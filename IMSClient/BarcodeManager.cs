/*
 * Routes scans from the device's built-in reader to the rest of the app. A single lazily created
 * instance picks one reader by App.MANUFACTORER on Android and subscribes to that reader's read
 * event. The reader fields are static, so a new instance overwrites the previous reader
 * references. Each read ends in Elaborate, which raises EvDataReceived and then either sets a
 * printer through SetPrinter or publishes the content on MessagingCenter, splitting GS1-128 codes
 * into fields first. Start, Pause, Resume, Close, Dispose and Reset act only for the manufacturers
 * that need them, and on Honeywell devices Init must store the context before Start is called.
 */
using IMSCoreLib.Models;
using IMSClient.BarcodeReaders;
using IMSClient.Helpers;
using IMSClient.Managers;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IMSClient
{
    public class BarcodeManager
    {

        #region Static Props

        const bool UseOptJarSdk = true;


        /// <summary>
        /// These reader objects are static, so they outlive any one BarcodeManager. Each
        /// construction creates at most one of them, chosen by manufacturer.
        /// </summary>
        static BarcodeReaders.BarcodeReader_CK BCREADER_CK;
        static BarcodeReader_OPT BCREADER_OPT;
        private static BarcodeScanService BCSCANSERVICE;


        /// <summary>
        /// This is the platform context passed to the Honeywell reader's Init in Start. It stays
        /// null until Init is called.
        /// </summary>
        public static object Context;

        static BarcodeManager _Instance;
        #endregion

        public static void Init(object context)
        {
            Context = context;
        }

        /// <summary>
        /// The first access runs the constructor, which creates and subscribes the reader for the
        /// current manufacturer. Later accesses return the same object until NewInstance replaces
        /// it.
        /// </summary>
        public static BarcodeManager Instance
        {
            get
            {
                if (_Instance != null)
                    return _Instance;

                _Instance = new BarcodeManager();
                return _Instance;
            }
        }

        /// <summary>
        /// Replaces the instance. The old one's reader is released first; the reader fields are
        /// static and get overwritten by the new one.
        /// </summary>
        public static void NewInstance()
        {
            _Instance?.Dispose();
            _Instance = new BarcodeManager();
        }

        #region Instance

        // Delegates
        public delegate void DlgDataReceived(string data, bool isTypePrefixed, string dataUnTyped);
        public delegate void DlgPrinterSet(string printerCode);

        // Events
        public event DlgDataReceived EvDataReceived;
        /// <summary>
        /// SetPrinter raises this with the printer code chosen by the server, and only after a
        /// successful change.
        /// </summary>
        public event DlgPrinterSet EvPrinterSet;

        /// <summary>
        /// This flag gates only the MessagingCenter messages in Elaborate. EvDataReceived and
        /// EvPrinterSet are raised whatever its value.
        /// </summary>
        bool _MessagingEnabled = true;
        public bool MessagingEnabled { get => _MessagingEnabled; set => _MessagingEnabled = value; }

        /// <summary>
        /// Only Android devices get a reader, and on ARCHOS or other platforms the reader fields
        /// are left as they were. Honeywell reads go through BCREADER_EventDataRead, which needs a
        /// successfully parsed barcode. Zebra, ALPS and Opticon share BCSCANNER_EventDataRead,
        /// which accepts any read whose Data is non-null.
        /// </summary>
        private BarcodeManager()
        {
            if (Device.RuntimePlatform == "Android")
            {
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.ARCHOS:
                        break;
                    case EN_MANUFACTORER.HONEYWELL:
                        BCREADER_CK = new BarcodeReaders.BarcodeReader_CK();
                        BCREADER_CK.EventDataRead += BCREADER_EventDataRead;
                        break;
                    case EN_MANUFACTORER.ZEBRA:
                    case EN_MANUFACTORER.ALPS:
                        BCSCANSERVICE = new BarcodeScanService();
                        BCSCANSERVICE.EventDataRead += BCSCANNER_EventDataRead;
                        break;
                    case EN_MANUFACTORER.OPTICON:
                        BCREADER_OPT = new BarcodeReader_OPT();
                        BCREADER_OPT.EventDataRead += BCSCANNER_EventDataRead;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// The model is built before the null check, so it is created even for reads without data.
        /// Only reads with non-null Data go on to Elaborate.
        /// </summary>
        private async void BCSCANNER_EventDataRead(object sender, BarcodeScannerEventArgs e)
        {
            string data = e.BC.Data;
            ParsedBarcodeModel par = new ParsedBarcodeModel(e.BC);

            if (data != null)
                await Elaborate(par);
        }

        /// <summary>
        /// This checks the reader that the constructor creates for this manufacturer. A
        /// manufacturer not listed falls back to the scan service and reports false when no scan
        /// service was ever created.
        /// </summary>
        public bool IsReaderOpened
        {
            get
            {
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.HONEYWELL:
                        return BCREADER_CK != null && BCREADER_CK.IsReaderReady;
                    case EN_MANUFACTORER.ZEBRA:
                    case EN_MANUFACTORER.ALPS:
                        return BCSCANSERVICE != null && BCSCANSERVICE.IsReaderReady;
                    case EN_MANUFACTORER.OPTICON:
                        return BCREADER_OPT != null && BCREADER_OPT.IsReaderReady;
                    default:
                        return BCSCANSERVICE != null && BCSCANSERVICE.IsReaderReady;
                }
            }
        }


        /// <summary>
        /// Honeywell needs an awaited Init with the stored Context before its reader is opened,
        /// while Opticon needs only Init. Other devices need nothing and report success at once.
        /// Any exception, including a missing Honeywell reader, comes back as the outcome's error
        /// and is not thrown.
        /// </summary>
        public async Task<Outcome<bool, Exception>> Start()
        {
            try
            {
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.HONEYWELL:
                        await BCREADER_CK.Init(Context);
                        BCREADER_CK.OpenBarcodeReader();
                        break;
                    case EN_MANUFACTORER.OPTICON:
                        BCREADER_OPT?.Init();
                        break;
                }
                return new Outcome<bool, Exception>(true);
            }
            catch (Exception ex)
            {
                return new Outcome<bool, Exception>(ex);
            }
        }

        /// <summary>
        /// Only the Honeywell reader is closed here. Errors are logged and not rethrown.
        /// </summary>
        public async Task Close()
        {
            try
            {
                if (App.MANUFACTORER == EN_MANUFACTORER.HONEYWELL)
                    await BCREADER_CK.CloseBarcodeReader();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Resume and Pause act only on Opticon devices: this re-initialises the reader and Pause
        /// pauses it. Errors are logged.
        /// </summary>
        public void Resume()
        {
            try
            {
                if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
                    BCREADER_OPT?.Init();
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
                if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
                    BCREADER_OPT?.Pause();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// There is no try block here, so a failure in a reader call reaches the caller. Honeywell
        /// returns the reader's own outcome, while the other branches stop scanning and always
        /// report 0.
        /// </summary>
        public async Task<Outcome<int, Exception>> Dispose()
        {
            switch (App.MANUFACTORER)
            {
                case EN_MANUFACTORER.HONEYWELL:
                    return await BCREADER_CK.DisposeBarcodeReader();
                case EN_MANUFACTORER.OPTICON:
                    BCREADER_OPT.StopScan();
                    break;
                default:
                    BCSCANSERVICE?.StopScan();
                    break;
            }
            return new Outcome<int, Exception>(0);
        }



        /// <summary>
        /// This works on Instance rather than on this object. A failed Dispose outcome is logged,
        /// Start is still attempted, and Start's outcome is what the caller gets.
        /// </summary>
        public async Task<Outcome<bool, Exception>> Reset()
        {
            try
            {
                var res = await Instance.Dispose();
                if (res.Event != OutcomeEvents.success)
                    App.TrackError(res.Error);

                return await Instance.Start();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return new Outcome<bool, Exception>(ex);
            }
        }

        /// <summary>
        /// Only barcodes that the Honeywell event args parse successfully reach Elaborate. A null
        /// or unparsed result is dropped with no log.
        /// </summary>
        private async void BCREADER_EventDataRead(object sender, BarcodeReaderEventArgs e)
        {
            ParsedBarcodeModel par = e.GetParsedBarcode();

            if (par != null && par.IsParsed)
                await Elaborate(par);
        }



        #region EVENTS
        /// <summary>
        /// Splits a GS1-128 string into fields keyed by application identifier. Segments are
        /// separated by the FNC1 group separator (0x1d). Returns null on any exception, for example
        /// Substring past the end on a truncated code.
        /// </summary>
        private Dictionary<EN_BARCODE_FIELDS, object> ParseBarcode128(string barcode)
        {
            int i = 0;
            string barc = string.Empty;
            string tmpBC;
            Dictionary<EN_BARCODE_FIELDS, object> rt = new Dictionary<EN_BARCODE_FIELDS, object>();
            int em = 0;

            try
            {
                rt.Add(EN_BARCODE_FIELDS.BUFFER, barcode);
                 

                // Each segment between FNC1 separators is read as a run of application
                // identifiers. A variable-length field, such as a lot number, ends its segment.
                var segArr = barcode.Split((char)0x1d);
                foreach (var seg in segArr)
                {
                    // em is not reset for each segment. After ten field reads across the whole
                    // code, every later loop iteration breaks at once, so any further fields are
                    // ignored.
                    i = 0;
                    while (i < seg.Length)
                    {
                        em++;
                        if (em > 10)
                            break;
                        // Substring(0, 2) throws when only one character is left, and Add throws
                        // when an identifier repeats. Both cases end in the catch, so the whole
                        // result is null.
                        tmpBC = seg.Substring(i);
                        barc = tmpBC.Substring(0, 2);
                        var barc3 = tmpBC.PadRight(3).Substring(0, 3);
                        var barc4 = tmpBC.PadRight(4).Substring(0, 4);

                        // interpreto i barcode pre AI table
                        if (tmpBC.Length == 18 && barcode.Length == 18)
                        {
                            rt.Add(EN_BARCODE_FIELDS.SSCC, tmpBC);
                            i = i + 18;
                        }
                        else if (tmpBC.Length == 20 && barc == "00")
                        {
                            rt.Add(EN_BARCODE_FIELDS.SSCC, tmpBC.Substring(2, 18));
                            i = i + 18 + 2;
                        }
                        else
                        {
                            switch (barc)
                            {
                                case "00":
                                    rt.Add(EN_BARCODE_FIELDS.SSCC, tmpBC.Substring(2, 18));
                                    i = i + 18 + 2;
                                    break;
                                case "01":
                                    rt.Add(EN_BARCODE_FIELDS.CODPRD, tmpBC.Substring(2, 14));
                                    i = i + 14 + 2;
                                    break;
                                case "02":
                                    rt.Add(EN_BARCODE_FIELDS.SSCC14, tmpBC.Substring(2, 14));
                                    i = i + 14 + 2;
                                    break;
                                // With more than one segment, the lot runs to the end of its
                                // segment, since the separator marks its end. In a single-segment
                                // code the lot takes at most 20 characters. For example, "10ABC"
                                // gives 0 + 22 > 5, so LOTTO is "ABC" and the segment ends.
                                case "10":
                                    if (segArr.Length > 1)
                                    {
                                        rt.Add(EN_BARCODE_FIELDS.LOTTO, tmpBC.Substring(2));
                                        i = seg.Length;
                                        break;
                                    }
                                    if ((i + 2 + 20) <= seg.Length)
                                    {
                                        rt.Add(EN_BARCODE_FIELDS.LOTTO, tmpBC.Substring(2, 20));
                                        i = i + 20 + 2;
                                    }
                                    else
                                    {
                                        rt.Add(EN_BARCODE_FIELDS.LOTTO, tmpBC.Substring(2));
                                        i = seg.Length;
                                    }
                                    break;
                                // Identifiers 17 and 15 both land in DATASCAD6. If a code
                                // contains both, the expiry date (17) is kept.
                                case "17":
                                    rt[EN_BARCODE_FIELDS.DATASCAD6] = tmpBC.Substring(2, 6);
                                    i = i + 6 + 2;
                                    break;
                                case "15":
                                    if (!rt.ContainsKey(EN_BARCODE_FIELDS.DATASCAD6))
                                        rt.Add(EN_BARCODE_FIELDS.DATASCAD6, tmpBC.Substring(2, 6));
                                    i = i + 6 + 2;
                                    break;
                                // The count is read to the end of the segment with leading zeros
                                // removed. For example, "3700012" stores "12", and an all-zero
                                // value becomes an empty string.
                                case "37":
                                    rt.Add(EN_BARCODE_FIELDS.COLLI, tmpBC.Substring(2).TrimStart('0'));
                                    i = seg.Length;
                                    break;
                                // Identifier 91 takes the rest of the segment as raw text.
                                case "91":
                                    rt.Add(EN_BARCODE_FIELDS.DATA1, tmpBC.Substring(2));
                                    i = seg.Length;
                                    break;
                                default:
                                    // Two-character identifiers not listed above fall through to
                                    // four-character checks. 3102 and 3103 are six-digit weights
                                    // with two and three decimals, stored as text. Any other
                                    // identifier stops reading this segment.
                                    switch (barc4)
                                    {
                                        case "3102":
                                            rt.Add(EN_BARCODE_FIELDS.PESO2DEC, tmpBC.Substring(4, 6));
                                            i = i + 6 + 4;
                                            break;
                                        case "3103":
                                            rt.Add(EN_BARCODE_FIELDS.PESO3DEC, tmpBC.Substring(4, 6));
                                            i = i + 6 + 4;
                                            break;
                                        default:
                                            i = seg.Length;
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
                return rt;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// This wraps raw text and a symbology name in a ParsedBarcodeModel so it follows the same
        /// path as reader scans. Blank input is ignored.
        /// </summary>
        public async Task Elaborate(string barcode, string barcodeType)
        {
            if (string.IsNullOrWhiteSpace(barcode))
                return;
            var bcs = new BarcodeReaders.ParsedBarcodeModel(new BarcodeReaders.BarcodeModel() { Data = barcode, SymbologyName = barcodeType });
            await Elaborate(bcs);
        }

        /// <summary>
        /// Nothing happens unless the model reports Success. EvDataReceived is raised for every
        /// successful read before the printer or content branch runs.
        /// </summary>
        private async Task Elaborate(ParsedBarcodeModel barcodeData)
        {
            try
            {
                if (barcodeData.Success)
                {
                    if (EvDataReceived != null)
                        EvDataReceived?.Invoke(barcodeData.Data, barcodeData.IsTypePrefixed, barcodeData.UntypedBarcode);


                    // Printer-selection barcodes are never published as content. Their response
                    // goes on MessagingCenter only when SetPrinter returned a non-null response
                    // with Success set.
                    if (barcodeData.IsPrinterSet)
                    {
                        PrintersModelResponse mod = await SetPrinter(barcodeData.ParsedPrinterCode);
                        if (mod != null && mod.Success)
                        {
                            if (MessagingEnabled)
                                MessagingCenter.Send(mod, EN_BC_EVENTS.SETPRINTER.ToString());
                        }
                    }
                    else
                    {
                        // Only the GS1_128 and EAN_128 symbologies are split into fields, and a
                        // null or empty parse sends nothing. Every other symbology sends the raw
                        // BUFFER text under the BARCODE message.
                        if (barcodeData.SymbologyName == "GS1_128" || barcodeData.SymbologyName == "EAN_128")
                        {
                            var bcRet = ParseBarcode128(barcodeData.Vals[EN_BARCODE_FIELDS.BUFFER].ToString());
                            if (bcRet != null && bcRet.Count > 0)
                            {
                                if (MessagingEnabled)
                                    MessagingCenter.Send(bcRet, EN_BC_EVENTS.EAN128.ToString());
                            }
                        }
                        else if (MessagingEnabled)
                            MessagingCenter.Send(barcodeData.Vals[EN_BARCODE_FIELDS.BUFFER].ToString(), EN_BC_EVENTS.BARCODE.ToString());

                   }
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
        #endregion



        /// <summary>
        /// This returns null with no network, on an unsuccessful or empty response, or on an
        /// exception. On success the selected printer becomes the default, the success sound plays
        /// and EvPrinterSet fires, in that order, before the response is returned.
        /// </summary>
        public async Task<PrintersModelResponse> SetPrinter(string printerCode)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return null;

            try
            {
                var setPrinterRes = await PrintManager.Instance.LOC_SetPrinter(printerCode);
                if (setPrinterRes.Element != null && setPrinterRes.Event == OutcomeEvents.success)
                {
                    PrintManager.Instance.SetDeafaultPrinter(setPrinterRes.Element.SelectedPrinterCode);

                    App.PlaySuccess();

                    EvPrinterSet?.Invoke(setPrinterRes.Element.SelectedPrinterCode);
                }
                else
                    return null;
                return setPrinterRes.Event == OutcomeEvents.success ? setPrinterRes.Element : null;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }
    }
}

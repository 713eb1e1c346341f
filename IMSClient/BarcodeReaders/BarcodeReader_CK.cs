/*
 * Wraps a Honeywell barcode reader. Init stores the platform context, queries the connected
 * readers and builds a reader on the first one found, subscribing to its data event.
 * OpenBarcodeReader does nothing until Init has created a reader, and after a successful open it
 * applies a fixed symbology set. Each scan is raised again as EventDataRead. CloseBarcodeReader
 * and DisposeBarcodeReader return the close code or the caught exception in an Outcome, and caught
 * failures are passed to App.TrackError.
 */
using Honeywell.AIDC.CrossPlatform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace IMSClient.BarcodeReaders
{
    public class BarcodeReader_CK
    {
        /// <summary>
        /// Static, so the context given to Init is shared by every instance, and a later Init on
        /// any instance replaces it.
        /// </summary>
        public static object Context;
        const string DEFAULT_READER_KEY = "default";

        private IList<BarcodeReaderInfo> readerList;
        public event EventHandler<BarcodeReaderEventArgs> EventDataRead;

        private BarcodeReader mSelectedReader;
        /// <summary>
        /// Field initializers run in the constructor, so this is the context of the constructing
        /// thread, or null if that thread has none.
        /// </summary>
        private SynchronizationContext mUIContext = SynchronizationContext.Current;
        /// <summary>
        /// False until Init has created a reader; after that it follows the reader's own open
        /// state.
        /// </summary>
        public bool IsReaderReady => (mSelectedReader is null) ? false : mSelectedReader.IsReaderOpened;
        /// <summary>
        /// Null before Init has fetched a list, or if the lookup in PopulateReaders threw on the
        /// first call.
        /// </summary>
        public List<string> readersName => readerList?.Select(b => b.ScannerName).ToList();

        // Constructor
        public BarcodeReader_CK() { }

        public async Task Init(object context)
        {
            // Precondition
            if (context is null)
            {
                // A null context leaves the instance without a reader and keeps whatever static
                // Context was stored before.
                return;
            }
            else
            {
                Context = context;                
            }

            // Populate Supported Reader List

            await PopulateReaders();

            try
            {
                // With a null or empty list no reader is created, so later open and close calls
                // return early.
                if (readerList != null && readerList.Count > 0)
                {
                    // Always the first connected reader; with two readers attached, the second is
                    // not used.
                    mSelectedReader = new BarcodeReader(readerList[0].ScannerName, Context);
                    mSelectedReader.BarcodeDataReady += Reader_BarcodeDataReady;
                }
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
        }

        #region Reader Functions
        /// <summary>
        /// async void, so callers can't await the open, and IsReaderReady may still read false
        /// right after this returns.
        /// </summary>
        public async void OpenBarcodeReader()
        {
            if (mSelectedReader is null)
            {
                return;
            }

            if (!mSelectedReader.IsReaderOpened)
            {
                var openResult = await mSelectedReader.OpenAsync();
                // READER_ALREADY_OPENED is treated like success so the symbology settings are
                // still applied.
                if (openResult.Code == BarcodeReaderBase.Result.Codes.SUCCESS
                    || openResult.Code == BarcodeReaderBase.Result.Codes.READER_ALREADY_OPENED)
                {
                    EnableSymbolgy();
                }
            }
        }

        public async Task<Outcome<int, Exception>> CloseBarcodeReader()
        {
            try
            {
                if (mSelectedReader != null && mSelectedReader.IsReaderOpened)
                {
                    var closeResult = await mSelectedReader.CloseAsync();

                    // The reader's close result code becomes the success value of the Outcome.
                    return new Outcome<int, Exception>(closeResult.Code);
                }

                // Code 0 is returned without touching the reader when there is no reader or it is
                // already closed.
                return new Outcome<int, Exception>(0);
            }
            catch (Exception e)
            {
                App.TrackError(e);
                return new Outcome<int, Exception>(e);
            }
        }

        public async Task<Outcome<int, Exception>> DisposeBarcodeReader()
        {
            try
            {
                // Closing runs first, so an open reader is closed before disposal, and the close
                // outcome is returned unchanged if disposal succeeds.
                var out1 = await CloseBarcodeReader();
                
                if (mSelectedReader != null)
                    mSelectedReader.Dispose();

                return out1;
            }
            catch (Exception e)
            {
                App.TrackError(e);
                return new Outcome<int, Exception>(e);
            }
           
        }

        /// <summary>
        /// Async void: a failed SetAsync leaves the reader open with its previous symbology
        /// settings, and the error is tracked.
        /// </summary>
        private async void EnableSymbolgy()
        {
            try
            {
                // Settings are only sent to a reader that exists and is open; otherwise the method
                // returns silently.
                if (mSelectedReader != null && mSelectedReader.IsReaderOpened)
                {
                    // Enables Code 128, Code 39, EAN-8 and EAN-13 with check digit transmission,
                    // and Interleaved 2 of 5 up to length 100; the postal 2D mode is set to the
                    // USPS value.
                    Dictionary<string, object> settingsMap = new Dictionary<string, object>
                {
                    { mSelectedReader.SettingKeys.Code128Enabled, true },
                    { mSelectedReader.SettingKeys.Code39Enabled, true },
                    { mSelectedReader.SettingKeys.Ean8Enabled, true },
                    { mSelectedReader.SettingKeys.Ean8CheckDigitTransmitEnabled, true },
                    { mSelectedReader.SettingKeys.Ean13Enabled, true },
                    { mSelectedReader.SettingKeys.Ean13CheckDigitTransmitEnabled, true },
                    { mSelectedReader.SettingKeys.Interleaved25Enabled, true },
                    { mSelectedReader.SettingKeys.Interleaved25MaximumLength, 100 },
                    { mSelectedReader.SettingKeys.Postal2DMode, mSelectedReader.SettingValues.Postal2DMode_Usps }
                };

                    await mSelectedReader.SetAsync(settingsMap);
                }
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
            
        }

        private async Task PopulateReaders()
        {
            try
            {
                // If the lookup throws, readerList keeps its previous value, which is null on the
                // first Init, and Init then creates no reader.
                readerList = await BarcodeReader.GetConnectedBarcodeReaders(Context);
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
        }

        private void Reader_BarcodeDataReady(object sender, BarcodeDataArgs e)
        {
            // Subscribers get BarcodeReaderEventArgs built from the library's args, with this
            // wrapper as the sender.
            BarcodeReaderEventArgs outEvent = new BarcodeReaderEventArgs(e);
            EventDataRead?.Invoke(this, outEvent);
        }
        #endregion
    }
}

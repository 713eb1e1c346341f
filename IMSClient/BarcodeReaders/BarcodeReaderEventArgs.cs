/*
 * Carries a scan to event handlers by copying Honeywell's BarcodeDataArgs into a BarcodeModel. The
 * parameterless constructor leaves BC null, so Success is false and GetParsedBarcode returns null,
 * as it also does for blank scans.
 */
using Honeywell.AIDC.CrossPlatform;
using System;

namespace IMSClient.BarcodeReaders
{
    public class BarcodeReaderEventArgs : EventArgs
    {
        public BarcodeModel BC;
        public bool Success => BC != null && BC.Success;

        public BarcodeReaderEventArgs(BarcodeDataArgs e)
        {
            BC = new BarcodeModel { Data = e.Data, SymbologyName = e.SymbologyName, SymbologyType = e.SymbologyType, TimeStamp = e.TimeStamp };
        }

        public BarcodeReaderEventArgs()
        {

        }

        public ParsedBarcodeModel GetParsedBarcode()
        {
            if (BC != null && BC.Success)
            {
                return new ParsedBarcodeModel(BC);
            }
            return null;
        }
    }
}

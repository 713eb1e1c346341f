/*
 * Holds one scan's text and symbology details. The Data setter removes every carriage return and
 * line feed, so scanner terminators never reach parsing, and Success is true only when non-blank
 * text remains.
 */
using Honeywell.AIDC.CrossPlatform;
using System;

namespace IMSClient.BarcodeReaders
{
    public class BarcodeModel : IBarcodeModel
    {
        private string _Data;
        public string Data
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value?.Replace("\r", "").Replace("\n", "");
            }
        }
        public uint SymbologyType { get; set; }
        public string SymbologyName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string ErrorMessage { get; set; }

        public bool Success => !string.IsNullOrWhiteSpace(Data);

        public BarcodeModel()
        {

        }
    }
}

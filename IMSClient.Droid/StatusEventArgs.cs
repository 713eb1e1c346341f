using System;

namespace IMSClient.Droid
{
    /// <summary>
    /// A scan received from the device: the code and its barcode type.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public StatusEventArgs(string data, string barcodeType)
        {
            Data = data;
            BarcodeType = barcodeType;
        }

        public string Data { get; }
        public string BarcodeType { get; }
    }
}

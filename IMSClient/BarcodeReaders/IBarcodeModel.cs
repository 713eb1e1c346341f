/*
 * Shape of one scan result: the decoded text, its symbology as a number and as a name, and when it
 * was read.
 */
using System;

namespace IMSClient.BarcodeReaders
{
    public interface IBarcodeModel
    {
        string Data { get; set; } 
        uint SymbologyType { get; set; }
        string SymbologyName { get; set; }
        DateTime TimeStamp { get; set; }

    }
}

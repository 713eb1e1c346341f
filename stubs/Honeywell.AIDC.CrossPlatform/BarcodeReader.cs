// Stand-in for the Honeywell AIDC cross-platform SDK: the scanner of a Honeywell device. There is
// one built-in reader; once opened, the host's Trigger makes it raise BarcodeDataReady, as a
// press of the device's scan key would. Only the members IMSClient calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Honeywell.AIDC.CrossPlatform
{
    public class BarcodeReaderInfo
    {
        public string ScannerName { get; set; }
    }

    public class BarcodeDataArgs : EventArgs
    {
        public BarcodeDataArgs(string data, string symbologyName, uint symbologyType, DateTime timeStamp)
        {
            Data = data;
            SymbologyName = symbologyName;
            SymbologyType = symbologyType;
            TimeStamp = timeStamp;
        }

        public string Data { get; }
        public string SymbologyName { get; }
        public uint SymbologyType { get; }
        public DateTime TimeStamp { get; }
    }

    public class BarcodeReaderSettingKeys
    {
        public string Code128Enabled => "DEC_CODE128_ENABLED";
        public string Code39Enabled => "DEC_CODE39_ENABLED";
        public string Ean8Enabled => "DEC_EAN8_ENABLED";
        public string Ean8CheckDigitTransmitEnabled => "DEC_EAN8_CHECK_DIGIT_TRANSMIT";
        public string Ean13Enabled => "DEC_EAN13_ENABLED";
        public string Ean13CheckDigitTransmitEnabled => "DEC_EAN13_CHECK_DIGIT_TRANSMIT";
        public string Interleaved25Enabled => "DEC_I25_ENABLED";
        public string Interleaved25MaximumLength => "DEC_I25_MAX_LENGTH";
        public string Postal2DMode => "DEC_POSTAL_2D_MODE";
    }

    public class BarcodeReaderSettingValues
    {
        public string Postal2DMode_Usps => "USPS";
    }

    public abstract class BarcodeReaderBase
    {
        public class Result
        {
            public Result(int code)
            {
                Code = code;
            }

            public int Code { get; }

            public static class Codes
            {
                public static readonly int SUCCESS = 0;
                public static readonly int READER_ALREADY_OPENED = 1;
            }
        }
    }

    public class BarcodeReader : BarcodeReaderBase, IDisposable
    {
        public const string DeviceReaderName = "dcs.scanner.imager";
        static readonly List<BarcodeReader> opened = new List<BarcodeReader>();

        public BarcodeReader(string scannerName, object context)
        {
            ScannerName = scannerName;
        }

        public event EventHandler<BarcodeDataArgs> BarcodeDataReady;

        public string ScannerName { get; }
        public bool IsReaderOpened { get; private set; }
        public BarcodeReaderSettingKeys SettingKeys { get; } = new BarcodeReaderSettingKeys();
        public BarcodeReaderSettingValues SettingValues { get; } = new BarcodeReaderSettingValues();

        /// <summary>The device has one reader; the app must pass its platform context.</summary>
        public static Task<IList<BarcodeReaderInfo>> GetConnectedBarcodeReaders(object context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            // Always one reader named DeviceReaderName here, whatever is attached; the real SDK
            // lists the readers it finds on the device.
            IList<BarcodeReaderInfo> list = new List<BarcodeReaderInfo> { new BarcodeReaderInfo { ScannerName = DeviceReaderName } };
            return Task.FromResult(list);
        }

        public Task<Result> OpenAsync()
        {
            lock (opened)
            {
                if (IsReaderOpened)
                    return Task.FromResult(new Result(Result.Codes.READER_ALREADY_OPENED));
                IsReaderOpened = true;
                opened.Add(this);
            }
            return Task.FromResult(new Result(Result.Codes.SUCCESS));
        }

        public Task<Result> CloseAsync()
        {
            lock (opened)
            {
                IsReaderOpened = false;
                opened.Remove(this);
            }
            return Task.FromResult(new Result(Result.Codes.SUCCESS));
        }

        public Task<Result> SetAsync(Dictionary<string, object> settingsMap)
        {
            // The settings map is ignored and success is always returned; the real reader applies
            // the settings, so decoder options set by the app have no effect here.
            return Task.FromResult(new Result(Result.Codes.SUCCESS));
        }

        public void Dispose()
        {
            CloseAsync();
        }

        /// <summary>The scan key: every open reader reports the code. Returns how many did.</summary>
        public static int Trigger(string data, string symbologyName)
        {
            BarcodeReader[] readers;
            lock (opened)
                readers = opened.ToArray();
            foreach (var reader in readers)
                reader.BarcodeDataReady?.Invoke(reader, new BarcodeDataArgs(data, symbologyName, 0, DateTime.Now));
            return readers.Length;
        }
    }
}

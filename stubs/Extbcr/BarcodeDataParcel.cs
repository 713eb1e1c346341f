// Stand-in for the Opticon scanner SDK jar (com.extbcr.scannerserver.BarcodeDataParcel), compiled
// into ZalraBex: the parcel type that IAIDLService.BarcodeDataEx returns. Only named; no service here.
namespace Com.Extbcr.Scannerserver
{
    public class BarcodeDataParcel : Java.Lang.Object { }
}

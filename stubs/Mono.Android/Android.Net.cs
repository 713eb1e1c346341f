// Stand-in for Xamarin.Android's Mono.Android: Android.Net (Uri, a parsed string) and
// Android.Net.Wifi, whose WifiManager reports a fixed connection like an emulator's.
namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new System.ArgumentNullException(nameof(uriString)));

        sealed class StringUri : Uri
        {
            readonly string text;

            public StringUri(string text) => this.text = text;

            public override string ToString() => text;
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo { get; } = new WifiInfo();
    }

    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>127.0.0.1, in Android's little-endian int.</summary>
        public int IpAddress => 0x0100007F;
        public string SSID => "\"AndroidWifi\"";
        public string MacAddress => "02:00:00:00:00:00";
        public string BSSID => "00:13:10:85:fe:01";
        public int Rssi => -50;
    }
}

/*
 * Reports the device's Wi-Fi and host network details from Android's WifiManager and .NET name
 * resolution. The static Init must supply an Activity first. Each method catches any failure,
 * tracks it and returns null instead of throwing.
 */
using Android.App;
using Android.Net.Wifi;
using Android.Runtime;
using IMSClient.Droid;
using System;
using DalraRel;
using Java.Net;
using System.Net;
using IMSClient.Utilities.DependencyServices;

namespace IMSClient.Droid
{
    public class NetworkService : INetworkService
    {
        static Activity Context { get; set; }

        public static void Init(Activity context)
        {
            Context = context;
        }

        public string GetIP()
        {
            try
            {
                var wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);
                var ipAddress = wifiManager.ConnectionInfo.IpAddress;

                // The Wi-Fi address comes in network byte order, lowest octet first.
                return new IPAddress((uint)ipAddress).ToString();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        public string GetIPAddress()
        {
            try
            {
                // Takes the first address the local host name resolves to, in IPv4 form; an empty
                // result gives null, and which address comes first depends on name resolution.
                var ips = Dns.GetHostAddresses(Dns.GetHostName());
                return ips != null && ips.Length > 0 ? ips[0].MapToIPv4().ToString() : null;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        public string GetSSID()
        {
            try
            {
                var wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);

                // Android returns the SSID in double quotes when it decodes as UTF-8, so callers
                // may receive the quotes.
                return wifiManager.ConnectionInfo.SSID;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        public DevWifiInfo GetWifiInfo()
        {
            try
            {

                var wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);

                string SSID = wifiManager.ConnectionInfo.SSID;
                string MacAddress = wifiManager.ConnectionInfo.MacAddress;
                string BaseStationCode = wifiManager.ConnectionInfo.BSSID;
                var Level = wifiManager.ConnectionInfo.Rssi;

                // Each property reads ConnectionInfo again, so the four values come from separate
                // queries rather than one snapshot.
                return new DevWifiInfo
                {
                    SSID = wifiManager.ConnectionInfo.SSID,
                    Mac = wifiManager.ConnectionInfo.MacAddress,
                    BSSID = wifiManager.ConnectionInfo.BSSID,
                    RSSI = wifiManager.ConnectionInfo.Rssi
                };

            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }
    }
}

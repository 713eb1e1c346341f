/*
 * Plain property bags for the app build, the device and its current Wi-Fi connection, with
 * DevSysInfo holding a DevWifiInfo; they carry no JSON attributes and no logic.
 */
namespace DalraRel
{
    public class DevSysInfo
    {
        public string AppVer { get; set; }
        public string AppBuild { get; set; }
        public string UserID { get; set; }

        public string DevIP { get; set; }
        public string DevID { get; set; }
        public string DevIdm { get; set; }
        public string DevModel { get; set; }
        public string DevMan { get; set; }
        public string DevVer { get; set; }

        public DevWifiInfo WifiInfo { get; set; }
    }

    public class DevWifiInfo
    {
        public string SSID { get; set; }
        public string Mac { get; set; }
        public string BSSID { get; set; }

        public int RSSI { get; set; }
    }
}

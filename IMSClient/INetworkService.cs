/*
 * Device network queries: two IP getters, the current SSID and a DevWifiInfo object.
 */
namespace IMSClient
{
    public interface INetworkService
    {
        string GetIP();
        string GetSSID();

        string GetIPAddress();

        DalraRel.DevWifiInfo GetWifiInfo();
    }
}

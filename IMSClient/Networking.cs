/*
 * Network helpers: a TCP reachability probe bounded by a timeout, and a lookup of the device's
 * first IPv4 address; both report failures through their return value instead of throwing.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;


namespace IMSClient
{
    public static class Networking
    {
        public static async Task<Outcome<bool, System.Exception>> CheckSocketConnection(IPAddress ip, int port, int mSecTimeOut = 5000)
        {
            TcpClient tcpClient = new TcpClient();
            try
            {
                return await Task.Run(() =>
                {
                    // Wait returns true if the connection completes within mSecTimeOut
                    // milliseconds and false otherwise; if the connect attempt fails first, Wait
                    // throws an AggregateException, so the error text built below is that
                    // wrapper's message.
                    return new Outcome<bool, System.Exception>(tcpClient.ConnectAsync(ip, port).Wait(mSecTimeOut));
                });
            }
            catch (RemoteException e)
            {
                return new Outcome<bool, System.Exception>(new System.Exception(e.Message));
            }
            catch (System.Exception e)
            {
                return new Outcome<bool, System.Exception>(new System.Exception(e.Message));
            }
            finally
            {
                // The client is closed whether or not it connected.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }
        }


        public static async Task<IPAddress> GetNetworkIP()
        {
            try
            { // Ottiene le proprietà della rete in uso  
                // Resolves the device's own host name and returns the first IPv4 address in the
                // list, or null if there is none or the lookup throws.
                var host = await Dns.GetHostAddressesAsync(Dns.GetHostName());
                if (host != null)
                    foreach (IPAddress ip in host)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return ip;
                        }
                    }
                return null;
            }
            catch (System.Exception e)
            {
                App.TrackError(e);
                return null;
            }
        }

    }
}

/*
 * Two-step HTTP contract: PrepareToDeviceRequest sets the method, resource and payload, and
 * SendRequest then sends it with cancelPending true by default.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace IMSClient
{
    public interface IClient
    {
        void PrepareToDeviceRequest<T>(HttpMethod method, string urlResource, T classToSend);
        Task<HttpResponseMessage> SendRequest(bool cancelPending = true);
    }
}

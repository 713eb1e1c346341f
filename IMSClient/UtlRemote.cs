/*
 * Implements the memberless IUtlDataService over a Client passed to the constructor. It keeps the
 * resource path, authorization header key and expected HTTP 200 status code as static settings.
 */
using System.Net;
using System.Net.Http;
using IMSClient.Server.Client;

namespace IMSClient
{
    public class UtlRemote : IUtlDataService
    {
        private static readonly string source = "UTL REMOTE";
        private Client _client = null;
        private static readonly string UtlResource = ClientConstants.Doc.Resource.ResourcePath;
        private static readonly string UtlAuthHeaderKey = ClientConstants.Doc.HeaderKey.Authorization;
        private static readonly int UtlSuccessCode = 200; // HttpStatusCode.OK;

        public UtlRemote(Client client)
        {
            _client = client;
        }
    }
}

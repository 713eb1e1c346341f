/*
 * Sends form-encoded requests to the base API endpoint through one HttpClient.
 * PrepareToDeviceRequest builds a request and keeps it in _request, so it must run before
 * SendRequest, PostRequest or SendLargeContentRequest. A send that takes a fresh token through
 * NewCT cancels whatever this Client was still waiting for. Each Client therefore has at most one
 * cancellable request in flight, limited to 25 seconds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IMSClient.Server.Client
{
    public class Client : IClient
    {
        HttpClient _client;
        Uri _uri;
        HttpRequestMessage _request;


        CancellationTokenSource cts;

        /// <summary>
        /// This cancels the previous token, then creates one that cancels itself after
        /// DefaultTimeOut. That is how a new send aborts the one still pending.
        /// </summary>
        CancellationToken NewCT
        {
            get
            {
                DismissRequest();
                cts = new CancellationTokenSource(DefaultTimeOut);
                return cts.Token;
            }
        }

        readonly string baseUrl = ClientConstants.BaseEndpoint.BaseApi;

        readonly long bufferSize = ClientConstants.Configuration.DefaultBufferSize;

        TimeSpan DefaultTimeOut = new TimeSpan(0, 0, 25);  // secondi

        public Client()
        {
            cts = new CancellationTokenSource(DefaultTimeOut);
            _client = new HttpClient
            {
                MaxResponseContentBufferSize = bufferSize,
                Timeout = DefaultTimeOut
            };
            try
            {
                // A blank or invalid base URL leaves _uri null, and request URLs are then just the
                // resource path.
                if (!string.IsNullOrWhiteSpace(baseUrl))
                    _uri = new Uri(baseUrl);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void DismissRequest()
        {
            try
            {
                if (cts != null)
                {
                    if (cts.Token.CanBeCanceled)
                    {
                        cts.Cancel();

                    }
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }



        public void PrepareToDeviceRequest<T>(HttpMethod method, string urlResource, T classToSend)
        {
            // The base and the resource are joined as text with no separator added, so one of them
            // must supply the slash.
            var uri = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, uri);
            request.Content = new FormUrlEncodedContent(new IMSCoreLib.ModelsReq.FromDeviceRequest<T>(classToSend).FromDevice);
            _request = request;
        }

        /// <summary>
        /// HttpClient sends a request message only once, so PrepareToDeviceRequest must run again
        /// before each call. When cancelPending is false, no token is passed and only the
        /// HttpClient timeout applies.
        /// </summary>
        public async Task<HttpResponseMessage> SendRequest(bool cancelPending = true)
        {
            Console.WriteLine(_request.RequestUri);

            if (cancelPending)
                return await _client.SendAsync(_request, HttpCompletionOption.ResponseContentRead, NewCT);
            else
                return await _client.SendAsync(_request, HttpCompletionOption.ResponseContentRead);
        }


        /// <summary>
        /// Replaces the HttpClient with a new one that has the same settings, so the Client can
        /// still be used after this call.
        /// </summary>
        public void Dispose()
        {
            _client?.Dispose();
            _client = new HttpClient
            {
                MaxResponseContentBufferSize = bufferSize,
                Timeout = DefaultTimeOut
            };
        }

        /// <summary>
        /// Ignores the prepared method and body, and posts the given fields to the prepared
        /// request's URI.
        /// </summary>
        public Task<HttpResponseMessage> PostRequest(Dictionary<string, string> postVars)
        {
            var content = new FormUrlEncodedContent(postVars);
            return _client.PostAsync(_request.RequestUri, content, NewCT);
        }



        /// <summary>
        /// Completes once the headers arrive, so the caller can stream the body.
        /// </summary>
        public Task<HttpResponseMessage> SendLargeContentRequest()
        {
            return _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead, NewCT);
        }


        /// <summary>
        /// Reads the base URI itself rather than a prepared request, and passes no cancellation
        /// token.
        /// </summary>
        public Task<System.IO.Stream> GetStreamAsync()
        {
            return _client.GetStreamAsync(_uri);
        }
    }
}

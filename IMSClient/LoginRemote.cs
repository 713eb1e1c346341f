/*
 * Sends the login request through the injected Client and turns the result into an Outcome
 * carrying either the server's LoginModelResponse or a LoginException. The request is prepared,
 * sent, checked for status 200, read, and unwrapped from ToDeviceEntity.Root before the client is
 * disposed. Each kind of failure is caught separately and mapped to its own LoginException type,
 * so callers never see a thrown exception.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using IMSClient.Server.Client;
using System.Threading.Tasks;
using IMSCoreLib.ModelsReq;

namespace IMSClient
{
    /// <summary>
    /// Remote login: posts the credentials and maps each failure kind to its own LoginException
    /// type.
    /// </summary>
    public class LoginRemote : ILoginDataService
    {
        private static readonly string source = "LOGIN REMOTE";
        /// <summary>
        /// Set once by the constructor; DoLogin prepares the request on it and then sends it.
        /// </summary>
        private Client _client = null;
        private static readonly string loginResource = ClientConstants.Login.Resource.ResourcePath;
        private static readonly string loginAuthHeaderKey = ClientConstants.Login.HeaderKey.Authorization;
        private static readonly int loginSuccessCode = 200;

        public LoginRemote(Client client)
        {
            _client = client;
        }

        public async Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginVm)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = loginResource;
                String headerKey = loginAuthHeaderKey;
                // A null loginVm sends a null request model instead of failing here.
                LoginModelRequest loginAuthModel = loginVm?.GenerateLoginRequest();
                // The request must be prepared on the client before SendRequest, which sends what
                // was prepared.
                _client.PrepareToDeviceRequest(method, uriPath, loginAuthModel);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                // A 2xx other than 200, for example 201, still throws RemoteException and ends in
                // the RemoteException catch.
                if (!response.IsSuccessStatusCode || statusCode != loginSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                else
                {
                    string content = await response.Content.ReadAsStringAsync();
                    // The outcome is built before Dispose so the deserialized response is already
                    // held when the client is released.
                    Outcome<LoginModelResponse, LoginException> outcome = new Outcome<LoginModelResponse, LoginException>(JsonConvert.DeserializeObject<ToDeviceEntity<LoginModelResponse>>(content).Root);
                    _client.Dispose();
                    return outcome;
                }
            }
            catch (HttpRequestException)
            {
                // An HttpRequestException is reported as no internet; the message is the title
                // followed directly by the connection message, and the InternetConnectionException
                // is kept as the inner exception.
                InternetConnectionException icExc = new InternetConnectionException(GenericExceptionErrors.DeviceInternetConnectionErrorMessage);
                return new Outcome<LoginModelResponse, LoginException>(new IMSClient.LoginException(LoginException.Types.nointernet, message: GenericExceptionErrors.DeviceInternetConnectionErrorTitle + icExc.Message, innerException: icExc));
            }
            catch (RemoteException serviceException)
            {
               // Builds the login error from the status code and reason phrase captured when the
               // exception was thrown above.
               return new Outcome<LoginModelResponse, LoginException>(LoginException.FromRemoteException(serviceException));
            }
            catch (NullReferenceException nullEc)
            {
               // A null or empty body makes DeserializeObject return null, so .Root throws and is
               // reported as invalid data; a null client also ends up here.
               return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.invalidData, nullEc.Message));
            }
            catch (JsonException jsonExc)
            {
               // Malformed JSON in a 200 reply is reported as invalid data, the same type as the
               // null-body case.
               return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.invalidData, jsonExc.Message));
            }
            catch (TimeoutException toutExc)
            {
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.timedOut, toutExc.Message));
            }
            catch (OperationCanceledException opExc)
            {
                // This clause also catches TaskCanceledException, because it derives from
                // OperationCanceledException.
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.canceled, opExc.Message));
            }
            catch (Exception exc)
            {
                // Any other error becomes generic; only its message is kept, with no inner
                // exception.
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.generic, exc.Message));
            }
        }
    }
}

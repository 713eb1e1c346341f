/*
 * Each public method builds its own request model, stamps it with the session user, and sends it
 * through PrepareDeviceRequest to the one address held in LabelsServerAddress. A 200 reply is read
 * as a string and deserialized into the matching response model. Any other status is thrown as a
 * RemoteException, and that or any other exception is caught and turned into an error outcome by
 * ReturnDataException, so callers get an Outcome rather than an exception. The static instance and
 * the address field are the only shared state. Each call opens and closes its own HttpClient, so
 * calls do not depend on one another or on call order.
 */
using IMSClient.Helpers;
using Newtonsoft.Json;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Timers;

namespace IMSClient.Managers
{
    /// <summary>
    /// Lazy singleton that sends label requests to the label server as JSON POSTs.
    /// </summary>
    public class LabelsManager
    {
        #region Properties        
        /// <summary>
        /// Null until the first read of Instance; NewInstance overwrites it whatever it holds.
        /// </summary>
        static private LabelsManager _Instance = null;
        static public LabelsManager Instance
        {
            get
            {
                if (_Instance != null)
                    return _Instance;

                // The first access runs the constructor, so the address comes from the
                // SessionManager values at that moment.
                _Instance = new LabelsManager();
                return _Instance;
            }
        }

        /// <summary>
        /// Creates a new instance, which also re-reads the server address from SessionManager.
        /// </summary>
        static public void NewInstance()
        {
            // Unlike UpdateServerAddress, this swaps the whole object, so callers that kept a
            // reference to the old LabelsManager keep using the old address.
            _Instance = new LabelsManager();
        }

        private string LabelsServerAddress;
        #endregion

        #region Constructors
        private LabelsManager()
        {
            // The address is read once here; after changing the server settings call
            // UpdateServerAddress or NewInstance.
            LabelsServerAddress = $"http://{SessionManager.ServerIP}:{SessionManager.ServerPort}";
        }


        /// <summary>
        /// Rebuilds the address from the current SessionManager server IP and port.
        /// </summary>
        public void UpdateServerAddress()
        {
            // The field changes in place, so every holder of this instance uses the new server
            // from its next call on; a request already built keeps its URI.
            LabelsServerAddress = $"http://{SessionManager.ServerIP}:{SessionManager.ServerPort}";
        } 

        #endregion

        #region Public Methods

     

        
        /// <summary>
        /// Every request posts to the server root; the request body type is all that tells the
        /// calls apart.
        /// </summary>
        public async Task<Outcome<AddLabelsModelResponse, DataException>> AddLabels(string idRiferimento, QtaSupporti supporti, EN_PRINT_SUP_CHOICE printChoice)
        {
            try
            {
                var method = HttpMethod.Post;
                // PrintChoice is sent as the enum member's name, not its numeric value, because of
                // the ToString call.
                AddLabelsModelRequest body = new AddLabelsModelRequest()
                {
                    IDRiferimento = idRiferimento,
                    IdUser = SessionManager.Instance.UserId,
                    LabelsType = EN_LABEL_TYPE.BCSUP,
                    Supporti = supporti,
                    PrintChoice = printChoice.ToString()
                };

                // The client is disposed on every path, the error paths too.
                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                // The numeric code is kept for the RemoteException, e.g. 404 or 500, and to rule
                // out 201 or 204 in the check below.
                int statusCode = (int)serverResponse.StatusCode;

                // Only exactly 200 counts as success; other 2xx codes raise RemoteException.
                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    // The body has already been read, so the client is released here; the using
                    // declaration calls Dispose again when the scope ends.
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    // Italian culture is used when parsing culture-sensitive values in the
                    // response.
                    settings.Culture = new CultureInfo("it-IT");

                    // A response body that is the JSON literal null deserializes to null, which
                    // comes back as a success outcome with a null element.
                    return new Outcome<AddLabelsModelResponse, DataException>(JsonConvert.DeserializeObject<AddLabelsModelResponse>(json, settings));
                }
                else
                {
                    // Thrown here so the catch below turns it into a DataException outcome.
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                // Both the RemoteException thrown above and network or JSON errors end here,
                // mapped to an error outcome of this response type.
                return e.ReturnDataException<AddLabelsModelResponse>();
            }
        }

        /// <summary>
        /// Convenience overload that wraps a single id in a list.
        /// </summary>
        public async Task<Outcome<GetLabelsModelResponse, DataException>> GetLabels(string idRiferimento, DalraRel.EN_ARRDEP arrdep)
        {
            // Both overloads send the same request shape, a list of reference ids, so the server
            // sees no difference between one id and many.
            return await GetLabels(new List<string>() { idRiferimento }, arrdep);
        }

        /// <summary>
        /// The list is passed through unchanged, so an empty or null list reaches the server as
        /// given.
        /// </summary>
        public async Task<Outcome<GetLabelsModelResponse, DataException>> GetLabels(List<string> idRiferimenti, DalraRel.EN_ARRDEP arrdep)
        {
            try
            {
                var method = HttpMethod.Post;
                // The depot is read from SessionManager.IDDeposito, not the CurrentMag used by
                // ConfirmManager.
                GetLabelsModelRequest body = new GetLabelsModelRequest()
                {
                    IDRiferimentoList = idRiferimenti,
                    IdUser = SessionManager.Instance.UserId,
                    LabelsType = EN_LABEL_TYPE.BCSUP,
                    IDDeposito = SessionManager.IDDeposito,
                    ArrDep = arrdep
                };

                // Same pattern as AddLabels: a new client, success only on 200, Italian culture
                // for parsing, and every failure routed through the catch.
                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                int statusCode = (int)serverResponse.StatusCode;

                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<GetLabelsModelResponse, DataException>(JsonConvert.DeserializeObject<GetLabelsModelResponse>(json, settings));
                }
                else
                {
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return e.ReturnDataException<GetLabelsModelResponse>();
            }
        }

        /// <summary>
        /// Unlike the other calls, this request carries no depot, reference or label id, only the
        /// template model and label type.
        /// </summary>
        public async Task<Outcome<GetLabelTemplateModelResponse, DataException>> GetLabelTemplate(EN_ETI_MODEL etiModel, DalraRel.EN_ETI_TYPE etiType)
        {
            try
            {
                var method = HttpMethod.Post;
                GetLabelTemplateModelRequest body = new GetLabelTemplateModelRequest()
                {
                    IdUser = SessionManager.Instance.UserId,
                    EtiModel = etiModel,
                    EtiType = etiType
                };

                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                int statusCode = (int)serverResponse.StatusCode;

                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<GetLabelTemplateModelResponse, DataException>(JsonConvert.DeserializeObject<GetLabelTemplateModelResponse>(json, settings));
                }
                else
                {
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return e.ReturnDataException<GetLabelTemplateModelResponse>();
            }
        }


        /// <summary>
        /// Looks up one label by id in the current session depot.
        /// </summary>
        public async Task<Outcome<LabelsInfoModelResponse, DataException>> GetLabelsInfo(string idLabel)
        {
            try
            {
                var method = HttpMethod.Post;
                // MagId comes from the session depot here, while SetLabelState and ResetLabelState
                // take the depot as a parameter from the caller.
                LabelsInfoModelRequest body = new LabelsInfoModelRequest()
                {
                    IdUser = SessionManager.Instance.UserId,
                    IDLabel = idLabel,
                    MagId = SessionManager.IDDeposito
                };

                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                int statusCode = (int)serverResponse.StatusCode;

                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<LabelsInfoModelResponse, DataException>(JsonConvert.DeserializeObject<LabelsInfoModelResponse>(json, settings));
                }
                else
                {
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return e.ReturnDataException<LabelsInfoModelResponse>();
            }
        }



        /// <summary>
        /// The server reply carries the prior state and all document label states, which
        /// ConfirmManager uses for progress.
        /// </summary>
        public async Task<Outcome<SetLabelStateModelResponse, DataException>> SetLabelState(string idLabel, string magId, DalraRel.EN_ARRDEP arrdep, EN_LABEL_STATE state)
        {
            try
            {
                var method = HttpMethod.Post;
                // IdUser and Username are both filled from the session UserId; the target state is
                // sent as given, and the reply reports the state before the change.
                SetLabelStateModelRequest body = new SetLabelStateModelRequest()
                {
                    IDLabel = idLabel,
                    IdUser = SessionManager.Instance.UserId,
                    ArrDep = arrdep,
                    Username = SessionManager.Instance.UserId,
                    MagId = magId,
                    LabelState = state
                };

                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                int statusCode = (int)serverResponse.StatusCode;

                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<SetLabelStateModelResponse, DataException>(JsonConvert.DeserializeObject<SetLabelStateModelResponse>(json, settings));
                }
                else
                {
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return e.ReturnDataException<SetLabelStateModelResponse>();
            }
        }




        /// <summary>
        /// Resets labels selected by the reference id rather than a single label id.
        /// </summary>
        public async Task<Outcome<ResetLabelStateModelResponse, DataException>> ResetLabelState(string idRifEti, string magId, DalraRel.EN_ARRDEP arrdep)
        {
            try
            {
                var method = HttpMethod.Post;
                // No target state is sent, only the reference id, user, direction and depot.
                ResetLabelStateModelRequest body = new ResetLabelStateModelRequest()
                {
                    IDRifEtichetta = idRifEti,
                    IdUser = SessionManager.Instance.UserId,
                    ArrDep = arrdep,
                    Username = SessionManager.Instance.UserId,
                    MagId = magId
                };

                using var client = new HttpClient();
                var req = PrepareDeviceRequest(method, LabelsServerAddress, body);
                var serverResponse = await client.SendAsync(req);
                int statusCode = (int)serverResponse.StatusCode;

                if (serverResponse.IsSuccessStatusCode && statusCode == 200)
                {
                    var json = await serverResponse.Content.ReadAsStringAsync();
                    client.Dispose();

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<ResetLabelStateModelResponse, DataException>(JsonConvert.DeserializeObject<ResetLabelStateModelResponse>(json, settings));
                }
                else
                {
                    throw new RemoteException(statusCode, serverResponse.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return e.ReturnDataException<ResetLabelStateModelResponse>();
            }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Serializes the body with default Json.NET settings as UTF-8 application/json; the
        /// endpoint is used as the full URI.
        /// </summary>
        public HttpRequestMessage PrepareDeviceRequest(HttpMethod method, string endpoint, object classToSend)
        {
            // A malformed address string throws UriFormatException here; the public methods' catch
            // blocks turn it into an error outcome.
            var req = new HttpRequestMessage(method, endpoint);
            HttpContent body = new StringContent(JsonConvert.SerializeObject(classToSend), Encoding.UTF8, "application/json");
            // The request owns this content, so disposing the request also disposes the body.
            req.Content = body;
            return req;
        }
        #endregion
    }
}

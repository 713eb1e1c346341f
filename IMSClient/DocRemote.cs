/*
 * Wraps one server endpoint as typed calls that each return an Outcome instead of throwing. Every
 * public method follows the same path: it builds its request model, passes it through
 * ModelExtensions.Init, prepares it on the shared Client, sends it, checks for status 200, reads
 * the body, disposes the client, and unwraps ToDeviceEntity<T>.Root. The Client comes in through
 * the constructor and is the only state the methods share, so within a call PrepareToDeviceRequest
 * must come before SendRequest. Any exception inside a method's try becomes a failed Outcome
 * through ReturnDataException<T>.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using IMSClient.Server.Client;
using System.Threading.Tasks;
using IMSCoreLib;
using IMSClient.Utilities;
using IMSCoreLib.ModelsReq;


namespace IMSClient
{
    /// <summary>
    /// Remote implementation of IDocDataService: every call is a POST to the same Doc resource, and
    /// the request model type tells the server which action to run.
    /// </summary>
    public class DocRemote : IDocDataService
    {
        private static readonly string source = "Doc REMOTE";
        /// <summary>
        /// Set once by the constructor and used by every method, so calls made on one instance all
        /// go through this single client.
        /// </summary>
        private Client _client = null;
        /// <summary>
        /// Every method posts to this one path; it is read once, when the class is first used.
        /// </summary>
        private static readonly string DocResource = ClientConstants.Doc.Resource.ResourcePath;
        private static readonly string DocAuthHeaderKey = ClientConstants.Doc.HeaderKey.Authorization;
        /// <summary>
        /// Kept as an int because each method casts the response status to int before comparing,
        /// for example (int)HttpStatusCode.OK gives 200.
        /// </summary>
        private static readonly int DocSuccessCode = 200; 

        /// <summary>
        /// The client is stored without a null check; a null client makes the first
        /// PrepareToDeviceRequest throw NullReferenceException, which that method's catch turns
        /// into a failed Outcome.
        /// </summary>
        public DocRemote(Client client)
        {
            _client = client;
        }

       /// <summary>
       /// Requests the arrivals for the loading date given in data; the same pattern repeats in
       /// every method below.
       /// </summary>
       public async Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data)
        {
            // The try covers everything from building the request model to deserializing, so an
            // error thrown while constructing a request model is also returned as a failed
            // Outcome.
            try
            {
                // POST is used even for reads, because the action to run is carried in the request
                // body and not in the path or verb.
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // ModelExtensions.Init wraps the typed request as a BaseActionModelRequest, so the
                // endpoint can stay the same for all actions.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new ArrivalsModelRequest { LoadingDate = data });
                // The request must be prepared on the shared client before SendRequest, which
                // sends whatever was prepared last.
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                // The cast lets the status be compared with DocSuccessCode and passed to
                // RemoteException; a 500 reply throws RemoteException(500, reason) on the next
                // line.
                int statusCode = (int)response.StatusCode;
                // Only a 200 counts as success; any other 2xx also throws, so a 204 with no body
                // never reaches deserialization.
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                // The body is read as a string so that it can be handed to JsonConvert together
                // with the settings below.
                string content = await response.Content.ReadAsStringAsync();
                // The client is disposed only after the body has been read; on a thrown error this
                // line is skipped and the client is not disposed.
                _client.Dispose();

                // A fresh settings object with nothing changed is made on each call, so
                // Newtonsoft's default deserialization rules apply.
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                // The payload sits under Root in a ToDeviceEntity envelope; a null or empty body
                // yields a null entity, and the NullReferenceException from .Root is turned into a
                // DataException by the catch below.
                return new Outcome<ArrivalsModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<ArrivalsModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                // Every failure, including network, status and JSON errors, comes back as a failed
                // Outcome instead of being thrown to the caller.
                return exc.ReturnDataException<ArrivalsModelResponse>();
            }
        }

        /// <summary>
        /// Loads one trip by id; arrdep picks the arrival or departure side of the trip.
        /// </summary>
        public async Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idViaggio, EN_ARRDEP arrdep)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // arrdep goes to the constructor and the id through the initializer, so the same
                // idViaggio asked for on each side gives two different requests.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new TravelModelRequest(arrdep) { IDViaggio = idViaggio });
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                // A body that parses but has no Root value passes null to the Outcome constructor
                // instead of throwing, unlike the null-body case.
                return new Outcome<TravelModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<TravelModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                // The type argument makes the failed outcome match this method's return type; each
                // method passes its own response type here.
                return exc.ReturnDataException<TravelModelResponse>();
            }
        }

        /// <summary>
        /// Looks up a trip from a scanned label reference on the arrival or departure side.
        /// </summary>
        public async Task<Outcome<TravelLabelModelResponse, DataException>> GetTravelLabel(string idLabelRif, EN_ARRDEP arrdep)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // Both the label reference and the side go to the request constructor; idLabelRif
                // is passed on as it is, with no check here.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new TravelLabelModelRequest(idLabelRif, arrdep));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<TravelLabelModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<TravelLabelModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<TravelLabelModelResponse>();
            }
        }

        /// <summary>
        /// Requests the departures for the loading date given in data.
        /// </summary>
        public async Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // This mirrors GetArrivals exactly except for the request type, so the server
                // tells arrivals and departures apart only by the model that Init wraps.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new DeparturesModelRequest { LoadingDate = data });
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<DeparturesModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<DeparturesModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<DeparturesModelResponse>();
            }
        }

        /// <summary>
        /// Requests the client arrivals for the loading date given in data.
        /// </summary>
        public async Task<Outcome<ClientsArrivalsModelResponse, DataException>> GetClientsArrivals(int data)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // Same shape as GetArrivals and GetDepartures, with the loading date set through
                // the initializer; only ClientsArrivalsModelRequest selects this action.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new ClientsArrivalsModelRequest { LoadingDate = data });
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<ClientsArrivalsModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<ClientsArrivalsModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<ClientsArrivalsModelResponse>();
            }
        }

        /// <summary>
        /// Loads the documents of one mandante; dataCarico may be null and is passed to the request
        /// as it is.
        /// </summary>
        public async Task<Outcome<MandanteModelResponse, DataException>> GetDocumentiMandante(long idMandante, int? dataCarico)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // Both values go through the constructor rather than an initializer, so a null
                // dataCarico reaches the request model unchanged.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new MandanteModelRequest(idMandante, dataCarico));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<MandanteModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<MandanteModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<MandanteModelResponse>();
            }
        }

        /// <summary>
        /// Looks up mandante data from a scanned label reference.
        /// </summary>
        public async Task<Outcome<MandanteLabelModelResponse, DataException>> GetMandanteLabel(string idLabelRif)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // The label reference is the only input; GetTravelLabel and GetLabelInfo take the
                // same kind of reference, and the request type alone decides which lookup runs.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new MandanteLabelModelRequest(idLabelRif));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<MandanteLabelModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<MandanteLabelModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<MandanteLabelModelResponse>();
            }
        }

        /// <summary>
        /// Reads a document's state for the arrival or departure side.
        /// </summary>
        public async Task<Outcome<StatoDocModelResponse, DataException>> GetStatoDocumento(long idDocumento, EN_ARRDEP arrdep)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // The document id and side are passed together, so the same id can be asked for on
                // the arrival side and on the departure side.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new StatoDocModelRequest(idDocumento, arrdep));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<StatoDocModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<StatoDocModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<StatoDocModelResponse>();
            }
        }

        /// <summary>
        /// Confirms a document; the outcome carries the server's ConfirmDocModelResponse.
        /// </summary>
        public async Task<Outcome<ConfirmDocModelResponse, DataException>> ConfirmDoc(long idDocumento, EN_ARRDEP arrDep)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // A rejected confirmation reaches the caller only as a failed Outcome: a non-200
                // status throws RemoteException here, and the catch below converts it.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new ConfirmDocModelRequest(idDocumento, arrDep));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<ConfirmDocModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<ConfirmDocModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<ConfirmDocModelResponse>();
            }
        }

        /// <summary>
        /// Reverses a confirmation through UndoDocModelRequest.
        /// </summary>
        public async Task<Outcome<UndoDocModelResponse, DataException>> UndoDoc(long idDocumento, EN_ARRDEP arrDep)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // Takes the same arguments as ConfirmDoc; only the request type differs, and that
                // type tells the server to reverse rather than confirm.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new UndoDocModelRequest(idDocumento, arrDep));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<UndoDocModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<UndoDocModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                return exc.ReturnDataException<UndoDocModelResponse>();
            }
        }

        /// <summary>
        /// Looks up a label's details by its reference.
        /// </summary>
        public async Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string idLabelRif)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                String uriPath = DocResource;
                String headerKey = DocAuthHeaderKey;
                // A 200 reply with a body that is not valid JSON makes DeserializeObject throw,
                // and the catch below returns that as a failed Outcome.
                BaseActionModelRequest docRequest = ModelExtensions.Init(new LabelInfoModelRequest(idLabelRif));
                _client.PrepareToDeviceRequest(method, uriPath, docRequest);
                HttpResponseMessage response = await _client.SendRequest();
                int statusCode = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode || statusCode != DocSuccessCode)
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                string content = await response.Content.ReadAsStringAsync();
                _client.Dispose();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

                return new Outcome<LabelInfoModelResponse, DataException>(JsonConvert.DeserializeObject<ToDeviceEntity<LabelInfoModelResponse>>(content, jsonSettings).Root);
            }
            catch (Exception exc)
            {
                // Like the other methods, the caller gets no exception from this method; every
                // error is inside the returned Outcome.
                return exc.ReturnDataException<LabelInfoModelResponse>();
            }
        }
    }
}

/*
 * Asynchronous document service covering arrivals, departures, travels, clients' arrivals,
 * mandante documents, document state and label info, plus confirming and undoing a document. Every
 * method returns an Outcome that pairs a typed response with a DataException, so failures arrive
 * as values rather than thrown exceptions. Calls tied to a direction take an EN_ARRDEP.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IMSCoreLib;
using IMSCoreLib.ModelsReq;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http.Headers;

namespace IMSClient
{
    public interface IDocDataService
    {
        Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data);
        Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data);
        Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idViaggio, EN_ARRDEP arrdep);
        /// <summary>
        /// Looks a travel up by its label reference within one direction.
        /// </summary>
        Task<Outcome<TravelLabelModelResponse, DataException>> GetTravelLabel(string idLabelRif, EN_ARRDEP arrdep);
        Task<Outcome<ClientsArrivalsModelResponse, DataException>> GetClientsArrivals(int data);
        /// <summary>
        /// dataCarico is nullable, so the load date can be omitted.
        /// </summary>
        Task<Outcome<MandanteModelResponse, DataException>> GetDocumentiMandante(long idMandante, int? dataCarico);
        Task<Outcome<MandanteLabelModelResponse, DataException>> GetMandanteLabel(string idLabelRif);
        /// <summary>
        /// Document state is queried per direction, like ConfirmDoc and UndoDoc.
        /// </summary>
        Task<Outcome<StatoDocModelResponse, DataException>> GetStatoDocumento(long idDocumento, EN_ARRDEP arrdep);
        Task<Outcome<ConfirmDocModelResponse, DataException>> ConfirmDoc(long idDocumento, EN_ARRDEP arrDep);
        Task<Outcome<UndoDocModelResponse, DataException>> UndoDoc(long idDocumento, EN_ARRDEP arrDep);
        Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string idLabelRif);
    }

}

/*
 * Thin facade over an injected IDocDataService. Each method passes its arguments unchanged and
 * returns the service's task, whose Outcome holds either a response model or a DataException.
 * Nothing is awaited or cached here, so exceptions thrown by the service appear at the caller's
 * call or await.
 */
using System.Threading.Tasks;
using IMSCoreLib;
using IMSCoreLib.ModelsReq;

namespace IMSClient
{
    public class DocDataService
    {
        /// <summary>
        /// Null after the parameterless constructor; every method dereferences it, so such an
        /// instance can't serve requests.
        /// </summary>
        IDocDataService _docService;

        public DocDataService() 
        {
        }

        public DocDataService(IDocDataService docService)
        {
            _docService = docService;
        }

        public Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data)
        {
            return _docService.GetArrivals(data);
        }
        public Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data)
        {
            return _docService.GetDepartures(data);
        }
        public Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idViaggio, EN_ARRDEP arrdep)
        {
            return _docService.GetTravel(idViaggio, arrdep);
        }
        public Task<Outcome<TravelLabelModelResponse, DataException>> GetTravelLabel(string idLabelRif, EN_ARRDEP arrdep)
        {
            return _docService.GetTravelLabel(idLabelRif, arrdep);
        }
        public Task<Outcome<ClientsArrivalsModelResponse, DataException>> GetClientsArrivals(int data)
        {
            return _docService.GetClientsArrivals(data);
        }
        /// <summary>
        /// A null dataCarico is forwarded as null; what it means is up to the service.
        /// </summary>
        public Task<Outcome<MandanteModelResponse, DataException>> GetDocumentiMandante(long idMandante, int? dataCarico)
        {
            return _docService.GetDocumentiMandante(idMandante, dataCarico);
        }
        public Task<Outcome<MandanteLabelModelResponse, DataException>> GetMandanteLabel(string idLabelRif)
        {
            return _docService.GetMandanteLabel(idLabelRif);
        }
        public Task<Outcome<StatoDocModelResponse, DataException>> GetStatoDocumento(long idDocumento, EN_ARRDEP arrdep)
        {
            return _docService.GetStatoDocumento(idDocumento, arrdep);
        }
        /// <summary>
        /// Confirm and undo are separate calls with the same arguments; neither checks the
        /// document's current state here.
        /// </summary>
        public Task<Outcome<ConfirmDocModelResponse, DataException>> ConfirmDoc(long idDocumento, EN_ARRDEP arrDep)
        {
            return _docService.ConfirmDoc(idDocumento, arrDep);
        }
        public Task<Outcome<UndoDocModelResponse, DataException>> UndoDoc(long idDocumento, EN_ARRDEP arrDep)
        {
            return _docService.UndoDoc(idDocumento, arrDep);
        }

        //questa serve x andare a cercare una etichetta
        public Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string idLabelRif)
        {
            // Only the label reference string is passed; unlike GetTravelLabel, no EN_ARRDEP
            // selector is sent.
            return _docService.GetLabelInfo(idLabelRif);
        }
    }
}

/*
 * Request and response shapes for the server's JSON actions. Each request constructor stores an
 * EN_REQ_ACTION in ACTION_REQ_CODE, and BaseActionModelRequest emits its name as the "action" key.
 * IDUser, Username and IDDeposito also come from that base and are left out when null. Requests
 * tied to a direction turn EN_ARRDEP into the "tipoViaggio" text through FlagTipoViaggo. Responses
 * derive from the empty BaseActionModelResponse and only map JSON keys onto lists or single
 * objects of the Models types. StatoDocModelResponse also parses the returned state text into
 * enums.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IMSCoreLib.Models;

namespace IMSCoreLib.ModelsReq
{
    public class ClientsArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("dataCarico")]
        public int LoadingDate { get; set; }
        
        public ClientsArrivalsModelRequest()
        {
            // Serialized through the base Action property as "action": "getArriviClienti".
            ACTION_REQ_CODE = EN_REQ_ACTION.getArriviClienti;
        }
    }
    public class ClientsArrivalsModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Client arrivals come under the key mandante as ManDocHeadModel items, not as travel
        /// heads.
        /// </summary>
        [JsonProperty("mandante")]
        public List<ManDocHeadModel> Arrivals { get; set; }
    }

    /// <summary>
    ///	"action": "confermaDocumento",
    ///	"idUser": "100003",	
    ///	"IDDocumento": 1039,
    ///	"tipoViaggio": "1"
    /// </summary>
    public class ConfirmDocModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDDocumento")]
        public long IDDocumento { get; set; }

        [JsonProperty("tipoViaggio")]
        public string TipoViaggio { get; set; }

        /// <summary>
        /// The only constructor, so an id and a direction are required; the direction becomes
        /// tipoViaggio through FlagTipoViaggo.
        /// </summary>
        public ConfirmDocModelRequest(long idDocumento, EN_ARRDEP arrdep)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.confermaDocumento;
            IDDocumento = idDocumento;
            TipoViaggio = arrdep.FlagTipoViaggo();
        }
    }
    public class ConfirmDocModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Count from the server; stays 0 if the key is absent.
        /// </summary>
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; }
    }

    #region getPartenze
    /// <summary>
    /// "action": "getPartenze",
    /// "idUser": "11111",
    /// "dataCarico": 20160410,
    /// "tipoViaggio": "2"
    /// </summary>
    public class DeparturesModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("dataCarico")]
        public int LoadingDate { get; set; }

        /// <summary>
        /// A public readonly field, set by its initializer before the constructor body runs and
        /// fixed to the DEP flag, so every departure request carries the same tipoViaggio.
        /// Newtonsoft serializes it because public fields are included.
        /// </summary>
        [JsonProperty("tipoViaggio")]
        public readonly string TipoViaggio = EN_ARRDEP.DEP.FlagTipoViaggo();

        public DeparturesModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getPartenze;
        }
    }

    /// <summary>
    /// Viaggio (IMSCoreLib.Models)
    /// </summary>
    public class DeparturesModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Departures share the viaggio key and the TravelDocHeadModel type with
        /// ArrivalsModelResponse.
        /// </summary>
        [JsonProperty("viaggio")]
        public List<TravelDocHeadModel> Departures { get; set; }
    }
    #endregion

    /// <summary>
    /// "action": "getEtichetta",	
    /// "idUser": "100003",
    /// "IDEtichetta": "2050100000002"
    /// "IDDeposito": 1
    /// </summary>
    public class LabelInfoModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Kept as text: the example code 2050100000002 has 13 digits, beyond int's limit of
        /// 2147483647, and text keeps any leading zeros.
        /// </summary>
        [JsonProperty("IDEtichetta")]
        public string IDLabelRif { get; set; }

        /// <summary>
        /// Stores the label code as given; no check is made on its form.
        /// </summary>
        public LabelInfoModelRequest(string idLabelRif)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getEtichetta;
            IDLabelRif = idLabelRif;
        }
    }

    /// <summary>
    /// Documento (IMSCoreLib.Models)
    /// </summary>
    public class LabelInfoModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Under documento; each element is a full TravelDocModel row.
        /// </summary>
        [JsonProperty("documento")]
        public List<TravelDocModel> Documenti { get; set; }
    }

    /// <summary>
    /// "action": "loginUser",
    /// "user": "utente",
    /// "pwd": "password",
    /// "device_id": "device",
    /// "device_info": "123456789"
    /// </summary>
    public class LoginModelRequest
    {
        /// <summary>
        /// Login does not derive from BaseActionModelRequest, so it defines its own action key and
        /// sends no idUser, userName or IDDeposito.
        /// </summary>
        [JsonProperty("action")]
        public string Action => ACTION_REQ_CODE.ToString();

        [JsonIgnore]
        public EN_REQ_ACTION ACTION_REQ_CODE { get; set; }

        [JsonProperty("user")]
        public string UserName { get; set; }

        [JsonProperty("pwd")]
        public string Password { get; set; }

        [JsonProperty("device_id")]
        public string DeviceID { get; set; }

        [JsonProperty("device_info")]
        public string DeviceInfo { get; set; }

        public LoginModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.loginUser;
        }
    }
    public class LoginModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// A UserModel under login; its IsOk is false when idUser is missing or empty.
        /// </summary>
        [JsonProperty("login")]
        public UserModel User { get; set; }
    }

    /// <summary>
    /// "action": "getMandanteEtichetta",	
    /// "idUser": "100003",
    /// "IDEtichetta": "2050100000002"
    /// </summary>
    public class MandanteLabelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDEtichetta")]
        public string IDLabelRif { get; set; }

        public MandanteLabelModelRequest(string idLabelRif)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getMandanteEtichetta;
            IDLabelRif = idLabelRif;
        }
    }

    /// <summary>
    /// Mandante (IMSCoreLib.Models)
    /// </summary>
    public class MandanteLabelModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// A single ManLoadModel, not a list.
        /// </summary>
        [JsonProperty("mandante")]
        public ManLoadModel Mandante { get; set; }
    }

    #region getDocumentiMandante
    /// <summary>
    /// "action": "getDocumentiMandante",	
    /// "idUser": "100003",	
    /// "IDMandante": 2,	
    /// "dataCarico": 20160329
    /// (dataCarico parametro non richiesto)
    /// </summary>
    public class MandanteModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Long and non-nullable, so it is always sent, as 0 when unset.
        /// </summary>
        [JsonProperty("IDMandante")]
        public long IDMandante { get; set; }

        /// <summary>
        /// parametro opzionale (anche se dovremmo inserirlo)
        /// </summary>
        [JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }

        public MandanteModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getDocumentiMandante;
        }

        /// <summary>
        /// Sets the same action as the parameterless constructor and fills both fields; pass null
        /// for dataCarico when no date applies.
        /// </summary>
        public MandanteModelRequest(long idMandante, int? dataCarico)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getDocumentiMandante;
            IDMandante = idMandante;
            DataCarico = dataCarico;
        }
    }

    /// <summary>
    /// Mandante e ManDocumento (IMSCoreLib.Models)
    /// </summary>
    public class MandanteModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// The key Mandante is capitalized, unlike mandante elsewhere; Newtonsoft falls back to a
        /// case-insensitive match when reading.
        /// </summary>
        [JsonProperty("Mandante")]
        public ManDocHeadModel Mandante { get; set; }

        [JsonProperty("documento")]
        public List<ManDocModel> Rows { get; set; }
    }

    #endregion

    public class PrintModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// Dettaglio dell'ordine
        /// </summary>
        [JsonProperty("IDDettOrdine")]
        public long  IDDettOrdine { get; set; }

        /// <summary>
        /// Dettaglio del viaggio
        /// </summary>
        [JsonProperty("IDDettViaggio")]
        public long? IDDettViaggio { get; set; }

        /// <summary>
        /// Lista delle stringhe dei codici delle etichette.
        /// Es: 1234567891234
        /// </summary>
        [JsonProperty("labelsToPrint")]
        public List<string> LabelsToPrint { get; set; }

        /// <summary>
        /// ID Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int MagId { get; set; }        

        /// <summary>
        /// Defaults to BCSUP when the caller sets nothing.
        /// </summary>
        [JsonProperty("labelsType")]
        public EN_LABEL_TYPE LabelsType { get; set; } = EN_LABEL_TYPE.BCSUP;

        /// <summary>
        /// Defaults to ARR. It is sent as the enum value itself, not converted through
        /// FlagTipoViaggo like tipoViaggio in the other requests.
        /// </summary>
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; } = EN_ARRDEP.ARR;

        public PrintModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.print;
        }
    }

    #region setPrinter
    /// <summary>
    /// "action": "setPrinter",
    /// "idUser": "100003",
    /// "PrinterCode": "stampantecentro2",
    /// "IDDeposito": 1
    /// </summary>
    public class SetPrinterModelRequest : BaseActionModelRequest
    {
        [JsonProperty("PrinterCode")]
        public string PrinterCode { get; set; }

        public SetPrinterModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.setPrinter;
        }

        /// <summary>
        /// Same action as the parameterless constructor, with the printer code filled in.
        /// </summary>
        public SetPrinterModelRequest(string printerCode)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.setPrinter;
            PrinterCode = printerCode;
        }
    }
    #endregion

    #region getPrinter
    /// <summary>
    /// "action": "getPrinter",
    /// "idUser": "100003",
    /// "IDDeposito": 1
    /// </summary>
    public class GetPrinterModelRequest : BaseActionModelRequest
    {
        public GetPrinterModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getPrinter;
        }
    }
    #endregion

    /// <summary>
    /// Lista delle stampanti Present sul server
    /// </summary>
    public class PrintersModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Lista delle stampanti disponibili nel magazzino
        /// </summary>
        [JsonProperty("idPrintersList")]
        public List<string> PrintersList { get; set; }
        
        /// <summary>
        /// Stampante selezionata
        /// </summary>
        [JsonProperty("selectedPrinterCode")]
        public string SelectedPrinterCode { get; set; }

        /// <summary>
        /// True: Verrano stampate tutte le etichette dei colli + i supporti
        /// False: Verranno stampate tutte le etichette ad eccezzione dei colli
        /// </summary>
        [JsonProperty("printAllColli")]
        public bool? PrintAllColli { get; set; }
    }

    public class ParameterModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Parametri restituiti dal server
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }
    }

    #region getStatoDocumento
    /// <summary>
    ///	"action": "getStatoDocumento",	
    ///	"idUser": "100003",	
    ///	"IDDocumento": 1039
    ///	"tipoViaggio": "1"
    /// </summary>
    public class StatoDocModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDDocumento")]
        public long IDDocumento { get; set; }

        [JsonProperty("tipoViaggio")]
        public string TipoViaggio { get; set; }

        /// <summary>
        /// Document id and direction are required; tipoViaggio comes from FlagTipoViaggo as in
        /// ConfirmDocModelRequest.
        /// </summary>
        public StatoDocModelRequest(long idDocumento, EN_ARRDEP arrdep)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getStatoDocumento;
            IDDocumento = idDocumento;
            TipoViaggio = arrdep.FlagTipoViaggo();
        }
    }

    public class StatoDocModelResponse : BaseActionModelResponse
    {
        [JsonProperty("documento")]
        public DocState Doc { get; set; }

        [JsonIgnore]
        public EN_TRAVELROW_STATE TrvDocState
        {
            get
            {
                // A null Doc or a blank stato short-circuits to NULL before ToEnum is called.
                if (Doc == null || String.IsNullOrWhiteSpace(Doc.Stato))
                    return EN_TRAVELROW_STATE.NULL;

                return Doc.Stato.ToEnum(EN_TRAVELROW_STATE.NULL);
            }
        }

        /// <summary>
        /// Parses the same Doc.Stato text as TrvDocState, but into the mandante document enum, so
        /// one response serves both kinds of document.
        /// </summary>
        public EN_MANDOC_STATE ManDocState
        {
            get
            {
                if (Doc == null || String.IsNullOrWhiteSpace(Doc.Stato))
                    return EN_MANDOC_STATE.NULL;

                return Doc.Stato.ToEnum(EN_MANDOC_STATE.NULL);
            }
        }
    }

    public class DocState
    {
        /// <summary>
        /// Raw state text; StatoDocModelResponse turns it into enums.
        /// </summary>
        [JsonProperty("stato")]
        public string Stato { get; set; }
    }
    #endregion

    /// <summary>
    /// "action": "getViaggioEtichetta",	
    /// "idUser": "100003",
    /// "IDEtichetta": "2050100000002"
    /// "IDDeposito": 1
    /// "tipoViaggio": 1
    /// (quest'ultima ci serve per sapere se per le informazioni di base si chiede un Documento Viaggio o Mandante)
    /// </summary>
    public class TravelLabelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDEtichetta")]
        public string IDLabelRif { get; set; }

        /// <summary>
        /// The getter is private, so other code can set tipoViaggio but cannot read it back from
        /// this object.
        /// </summary>
        [JsonProperty("tipoViaggio")]
        public string TipoViaggio { private get; set; }
        
        public TravelLabelModelRequest(string idLabelRif, EN_ARRDEP arrdep)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getViaggioEtichetta;
            IDLabelRif = idLabelRif;
            TipoViaggio = arrdep.FlagTipoViaggo();
        }
    }

    /// <summary>
    /// Viaggio (IMSCoreLib.Models)
    /// </summary>
    public class TravelLabelModelResponse : BaseActionModelResponse
    {
        [JsonProperty("viaggio")]
        public TravelDocHeadModel TravelHead { get; set; }
    }

    /// <summary>
    /// "action": "getDocumentiViaggio",	
    /// "idUser": "100003",	
    /// "IDViaggio": 10,	
    /// "tipoViaggio": "1"
    /// </summary>
    public class TravelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDViaggio")]
        public long IDViaggio { get; set; }

        [JsonProperty("tipoViaggio")]
        public string TipoViaggio { get; set; }

        /// <summary>
        /// Sets only the action and the direction; IDViaggio must be assigned afterwards, or 0 is
        /// sent.
        /// </summary>
        public TravelModelRequest(EN_ARRDEP arrdep)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getDocumentiViaggio;
            TipoViaggio = arrdep.FlagTipoViaggo();
        }
    }

    /// <summary>
    /// Viaggio e TravelDocModel (IMSCoreLib.Models)
    /// </summary>
    public class TravelModelResponse : BaseActionModelResponse
    {
        [JsonProperty("viaggio")]
        public TravelDocHeadModel Travel { get; set; }

        /// <summary>
        /// Rows under documento, read alongside the travel head under viaggio.
        /// </summary>
        [JsonProperty("documento")]
        public List<TravelDocModel> TravelRows { get; set; }
    }

    /// <summary>
    /// "action": "annullaDocumento",
    /// "idUser": "100003",
    /// "IDDocumento": 1039,
    /// "tipoViaggio": "1"
    /// </summary>
    public class UndoDocModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("IDDocumento")]
        public long IDDocumento { get; set; }

        [JsonProperty("tipoViaggio")]
        public string TipoViaggio { get; set; }

        /// <summary>
        /// Same shape as ConfirmDocModelRequest, but with the annullaDocumento action.
        /// </summary>
        public UndoDocModelRequest(long idDocumento, EN_ARRDEP arrdep)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.annullaDocumento;
            IDDocumento = idDocumento;
            TipoViaggio = arrdep.FlagTipoViaggo();
        }
    }
    public class UndoDocModelResponse : BaseActionModelResponse
    {
        
    }
}

/*
 * Defines the enums and the JSON request and response shapes for the API calls, serialized with
 * Newtonsoft.Json under each JsonProperty name or, where a property has none, under its C# name.
 * Every request class derives from BaseActionModelRequest, and each of its constructors stores one
 * EN_REQ_ACTION value in ACTION_REQ_CODE, which tags what the request asks for; several also
 * implement IBaseActionModelRequest to expose that code. Responses derive from
 * BaseActionModelResponse, whose Success starts true and Message null; the (ok, message)
 * constructors overwrite both, while the message-only ones leave Success true. Enum members are
 * read back by name in AddLabelsModelRequest.PRT_CHOICE through StringExtensions.ToEnum, and are
 * written as numbers under Newtonsoft's default settings, so neither names nor values can be
 * changed freely.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalraRel {
    #region Enums
    // Enums usati dalle chiamate API
    // I nomi devono essere allineati con quelli passati in chiamate Http e Https

    /// <summary>
    /// Codici richiesta
    /// </summary>
    public enum EN_REQ_ACTION
    {
        /// <summary>
        /// NONE is 0, so an EN_REQ_ACTION left unassigned reads NONE. Under Newtonsoft's default
        /// settings an enum property is written as its number, so renumbering a member changes what
        /// goes on the wire even if its name stays the same.
        /// </summary>
        NONE = 0,
        ARRIVALS = 1,
        DEPARTURES = 2,
        TRAVEL = 3,
        CONFIRM_TRAVEL_DETAIL = 4,
        UNDO_TRAVEL_DETAIL = 5,
        DIRARRIVALS = 6,
        DIRARRIVAL_DETAIL = 7,
        CONFIRM_PIAT_DETAIL = 8,
        UNDO_PIAT_DETAIL = 9,
        LOGIN = 10,
        SETPRINTER = 11,
        GETPRINTER = 12,
        GETPARAMETER = 13,
        DEVINFO = 14,
        CONFIRM_LABEL = 15,
        GETLABELINFO = 16,
        PRINT = 17,
        MAGLIST = 18,
        IMS_GETLABELS = 19,
        IMS_ADDLABELS = 20,
        IMS_SETLABELSTATE = 21,
        IMS_GETLABEL_TEMPLATE = 22,
        IMS_GETPRINTERS = 23,
        /// <summary>
        /// The IMS_ codes continue the same numbering; new members must take unused numbers,
        /// because two members sharing a value would be indistinguishable once serialized.
        /// </summary>
        IMS_RESETLABELSTATE = 24,
        /// <summary>
        /// Permette di recuperare il "puntuale" di un'etichetta, controllandone il magId
        /// </summary>
        IMS_GETLABELINFO = 25
    }

    /// <summary>
    /// Operazioni nel singolo dettaglio del viaggio
    /// </summary>
    public enum EN_OPE
    {
        /// <summary>
        /// As in most enums here, NULL is 0 and is the value of an unset field, so it works as "no
        /// operation chosen".
        /// </summary>
        NULL = 0,

        /// <summary>
        /// Conferma scarico/carico sul documento cliente
        /// </summary>
        CONFIRM = 1,

        /// <summary>
        /// Annulla scarico/carico sul document ocliente
        /// </summary>
        UNDO = 2,
    }

    /// <summary>
    /// Stato riga che viene segnalato nella listview
    /// </summary>
    public enum EN_ROW_STATE
    {
        NULL = 0,
        /// <summary>
        /// Riga confermata (blue row)
        /// </summary>
        CONF = 1,

        /// <summary>
        /// Riga aperta (white row)
        /// </summary>
        TODO = 2,

        /// <summary>
        /// Riga ordine completamente confermata (sarà da cancellare)
        /// </summary>
        DONE = 3
    }

    public enum EN_ACTION_STATE
    {
        NULL = 0,
        TODO = 1,
        DONE = 2,
        DOING = 3
    }

    /// <summary>
    /// Arrivo o partenza
    /// </summary>
    public enum EN_ARRDEP
    {
        /// <summary>
        /// ArrDep properties of this type default to NULL (0) unless a class sets ARR explicitly,
        /// as PrintModelRequest, SetLabelStateModelRequest and ResetLabelStateModelRequest do.
        /// </summary>
        NULL = 0,
        ARR = 1,
        DEP = 2
    }

    public enum EN_BARCODE_DOCTYPE
    {
        /// <summary>
        /// Unlike the other enums, CHK is 0 and NULL is 2, so a field of EN_BARCODE_DOCTYPE left
        /// unassigned reads CHK rather than NULL.
        /// </summary>
        CHK = 0,
        USC = 1,
        NULL = 2
    }

    public enum EN_BARCODE_FIELDS
    {
        NULL = 0,
        BUFFER = 1,
        SSCC = 2,
        DATASCAD6 = 3,
        COLLI = 4,
        LOTTO = 5,
        CODPRD = 6,
        DATA1 = 7,
        PESO2DEC = 8,
        PESO3DEC = 9,
        DOCTYPE = 10,
        NDOC = 11,
        DATADOC = 12,
        UDC = 13,
        POSTAZIONE = 14,
        PRINTERID = 15,
        SSCC14 = 16
    }

    public enum EN_BARCODE_TYPE
    {
        NULL = 0,
        /// <summary>
        /// The barcode kinds are numbered contiguously from 1 to 6, with 0 kept for the unset NULL.
        /// </summary>
        BCDOCIN = 1,
        BCDOCOUT = 2,
        BCPOS = 3,
        BCPRD = 4,
        UDC = 5,
        BCPRT = 6
    }

    public enum EN_DOC_STATE
    {
        NULL = 0,
        CONF = 1,
        TODO = 2,
        LOCK = 3
    }

    public enum EN_DOC_TYPE
    {
        NULL = 0,
        IN = 1,
        OUT = 2
    }

    public enum EN_ETI_MODEL
    {
        NULL = 0,
        TRV = 1,
        PIAT = 2
    }

    public enum EN_ETI_TYPE
    {
        NULL = 0,
        /// <summary>
        /// Member names cannot start with a digit, so each label size carries an E prefix; matching
        /// by name, as ToEnum does, needs that prefix.
        /// </summary>
        E10x8 = 1,
        E8x12 = 2,
        E10x12 = 3,
        E7x3 = 4,
        E5x10 = 5,
        E7x7 = 6
    }

    public enum EN_LABEL_STATE
    {
        /// <summary>
        /// Only CON exists beside NULL, so any label state a response reports is one of these two
        /// values.
        /// </summary>
        NULL = 0,
        CON = 1
    }

    public enum EN_LABEL_TYPE
    {
        NULL = 0,
        BCSUP = 1,
        BCSUPCL = 2
    }

    public enum EN_PRD_UM
    {
        NULL = 0,
        PZ = 1,
        KG = 2
    }

    public enum EN_PRINT_SUP_CHOICE
    {
        /// <summary>
        /// PRT_CHOICE matches these names exactly and case-sensitively: the text "OK_NOCOLLI" gives
        /// OK_NOCOLLI (2), while "ok_nocolli" or an unknown word falls back to NONE (0). Renaming a
        /// member therefore changes which PrintChoice strings are accepted.
        /// </summary>
        NONE = 0,
        OK_ALL = 1,
        OK_NOCOLLI = 2
    }

    public enum EN_SUP_TYPE
    {
        /// <summary>
        /// The support types are numbered 1 to 6 in order, with NULL 0 for a support type that was
        /// never assigned.
        /// </summary>
        NULL = 0,
        EURO = 1,
        COLLO = 2,
        STBIN = 3,
        CESTONE = 4,
        PEDANA = 5,
        ROLL = 6
    }

    #endregion

    /// <summary>
    /// Inteface per uso generico negli oggetti ModelRequest
    /// </summary>
    public interface IBaseActionModelRequest
    {
        /// <summary>
        /// Codice richiesta
        /// </summary>
        EN_REQ_ACTION ACTION_REQ_CODE { get; }
    }

    // #########################################################
    //   GENERICHE
    // #########################################################
    /// <summary>
    /// Risposta Api generica
    /// </summary>
    public class BaseActionModelResponse
    {
        /// <summary>
        /// Esito dell'azione richiesta (True = ok)
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; } = true;

        /// <summary>
        /// Messaggio risposta
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    // #########################################################
    //   ARRIVALS
    // #########################################################

    /// <summary>
    /// Risposta alla richiesta arrivi/Viaggi in arrivo
    /// </summary>
    public class ArrivalsModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// "arrivals" is the key written on serialization and one of the two keys accepted when
        /// reading; see Arrivals2.
        /// </summary>
        [JsonProperty("arrivals")]
        public List<TravelHeadModel> Arrivals { get; set; }

        /// <summary>
        /// Write-only alias: when the JSON carries "viaggio", Newtonsoft calls this setter, which
        /// stores the list in Arrivals; with no getter it is never written out. If both keys are
        /// present, whichever is read last replaces the list.
        /// </summary>
        [JsonProperty("viaggio")]
        public List<TravelHeadModel> Arrivals2 { set => this.Arrivals = value; }

        public ArrivalsModelResponse()
        {
        }

        /// <summary>
        /// Overrides the default Success of true; e.g. (false, "x") gives Success false and Message
        /// "x", and omitting message leaves Message null.
        /// </summary>
        public ArrivalsModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    /// <summary>
    /// RifDate is a plain int and MagId is optional; with Newtonsoft's default null handling a null
    /// MagId is still written, as "magId": null.
    /// </summary>
    public class DirectArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest 
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// The code is assigned in the constructor, so every instance, including one Newtonsoft
        /// builds through this constructor, is tagged DIRARRIVALS before any JSON values are
        /// applied.
        /// </summary>
        public DirectArrivalsModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVALS;
        }
    }

    public class DirectArrivalsModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Same "arrivals" key as ArrivalsModelResponse, but its items are ClienteProdDataHead and
        /// there is no "viaggio" alias.
        /// </summary>
        [JsonProperty("arrivals")]
        public List<ClienteProdDataHead> Arrivals { get; set; }

        public DirectArrivalsModelResponse() : base()
        {
        }

        /// <summary>
        /// The base initializer first sets Success to true; this constructor then replaces it with
        /// ok.
        /// </summary>
        public DirectArrivalsModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }



    // #########################################################
    //   DEPARTURES headers
    // #########################################################

    /// <summary>
    /// Messaggio richiesta partenze
    /// </summary>
    public class DeparturesModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Shares the "date" and "magId" keys with DirectArrivalsModelRequest; only the action code
        /// tells the two requests apart.
        /// </summary>
        public DeparturesModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.DEPARTURES;
        }
    }

    /// <summary>
    /// Risposta alla richiesta partenze/Viaggi in partenza
    /// </summary>
    public class DeparturesModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Only "departures" is read; unlike ArrivalsModelResponse there is no alternate key.
        /// </summary>
        [JsonProperty("departures")]
        public List<TravelHeadModel> Departures { get; set; }

        public DeparturesModelResponse()
        {
        }

        public DeparturesModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    // #########################################################
    //   TRAVEL (Request/Response)
    // #########################################################

    /// <summary>
    /// Richiesta dettaglio viaggio
    /// </summary>
    public class TravelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Chiave viaggio;
        /// può essere null se viene valorizzata la property successiva idDettViaggio
        /// </summary>
        [JsonProperty("idViaggio")]
        public long? IDViaggio { get; set; }

        /// <summary>
        /// Chiave dettaglio viaggio;
        /// cosi si seleziona il solo dettaglio di viaggio
        /// </summary>
        [JsonProperty("idDettViaggio")]
        public long? IDDettViaggio { get; set; }

        /// <summary>
        /// Eventuale label dell'etichetta
        /// </summary>
        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Filtera solo il dettaglio specificato a parametro
        /// </summary>
        [JsonProperty("filterTravelDetail")]
        public bool FilterTravelDetail { get; set; }

        /// <summary>
        /// Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Tipo di dettaglio viaggio - arrivo o partenza
        /// </summary>
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

    /// <summary>
    /// A new request starts with both keys null, FilterTravelDetail false and ArrDep NULL (0), so
    /// ArrDep is sent as NULL unless the caller sets it.
    /// </summary>
    public TravelModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.TRAVEL;
        }
    }

    /// <summary>
    /// Risposta al messaggio richiesta dettaglio viaggio
    /// </summary>
    public class TravelModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Parametri generici di risposta: in questo caso, tutti i dati inerenti
        /// </summary>
        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }

        public TravelModelResponse() : base()
        {
        }

        /// <summary>
        /// Same pattern as the other (ok, message) constructors: Viaggio stays null, which is what
        /// a failed lookup returns.
        /// </summary>
        public TravelModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    /// <summary>
    /// All four keys are non-nullable ints, so a value left unset is sent as 0 rather than null.
    /// </summary>
    public class PiatArrivalDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }
        [JsonProperty("idPiat")]
        public int IDPiat { get; set; }
        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }
        [JsonProperty("idProd")]
        public int IDProd { get; set; }

        public PiatArrivalDetailModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVAL_DETAIL;
        }

        /// <summary>
        /// All four parameters are ints, so swapping two arguments still compiles; idPiat comes
        /// second in the list, e.g. (d, 7, 42, 3) gives IDPiat 7, IDCliente 42, IDProd 3.
        /// </summary>
        public PiatArrivalDetailModelRequest(int rifDate, int idPiat, int idCliente, int idProd)
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVAL_DETAIL;
            this.RifDate = rifDate;
            this.IDCliente = idCliente;
            this.IDPiat = idPiat;
            this.IDProd = idProd;
        }
    }

    public class PiatArrivalDetailModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// The JSON key "piatArrival" differs from the property name PiatRows; renaming the
        /// property is harmless, changing the attribute is not.
        /// </summary>
        [JsonProperty("piatArrival")]
        public List<ClienteProdData> PiatRows { get; set; }

        public PiatArrivalDetailModelResponse() : base()
        {
        }

        public PiatArrivalDetailModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }
    // #########################################################
    //   CONFIRM TRAVEL DETAIL
    // #########################################################

    /// <summary>
    /// Richiesta dettaglio viaggio
    /// </summary>
    public class ConfirmTravelDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Chiave dettaglio viaggio;
        /// cosi si seleziona il solo dettaglio di viaggio
        /// </summary>
        [JsonProperty("idDettViaggio")]
        public long? IDDettViaggio { get; set; }

        /// <summary>
        /// Chiave dettaglio ordine;
        /// </summary>
        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }

        /// <summary>
        /// Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Tipo di dettaglio viaggio - arrivo o partenza
        /// </summary>
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        /// <summary>
        /// Optional list of label identifiers; left null it is still written as "lblToPrint": null
        /// under Newtonsoft's default settings.
        /// </summary>
        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set;}

        /// <summary>
        /// Defaults to true, so a request built in code, or read from JSON that lacks
        /// "printLabels", asks for printing; only an explicit false turns it off.
        /// </summary>
        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public ConfirmTravelDetailModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_TRAVEL_DETAIL;
        }
    }

    /// <summary>
    /// Risposta al messaggio di richiesta conferma dettaglio viaggio
    /// </summary>
    public class ConfirmTravelDetailModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Stays 0 unless the responder fills it, so 0 cannot tell "nothing printed" from "not
        /// reported".
        /// </summary>
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; }

        public ConfirmTravelDetailModelResponse() : base()
        {
        }

        public ConfirmTravelDetailModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    // #########################################################
    //   UNDO TRAVEL DETAIL
    // #########################################################
    /// <summary>
    /// Richiesta annullamento dettaglio viaggio
    /// </summary>
    public class UndoTravelDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Chiave dettaglio viaggio;
        /// cosi si seleziona il solo dettaglio di viaggio
        /// </summary>
        [JsonProperty("idDettViaggio")]
        public long IDDettViaggio { get; set; }

        /// <summary>
        /// Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Tipo di dettaglio viaggio - arrivo o partenza
        /// </summary>
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        /// <summary>
        /// Unlike ConfirmTravelDetailModelRequest, IDDettViaggio here is a non-nullable long, so an
        /// unset key goes out as 0 instead of null.
        /// </summary>
        public UndoTravelDetailModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.UNDO_TRAVEL_DETAIL;
        }
    }

    /// <summary>
    /// Risposta al messaggio richiesta annullamento conferma dettaglio viaggio
    /// </summary>
    public class UndoTravelDetailModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Carries only the base Success and Message; the undo returns no data.
        /// </summary>
        public UndoTravelDetailModelResponse() : base()
        {
        }

        public UndoTravelDetailModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }




    // #########################################################
    //   CONFIRM PIAT DETAIL
    // #########################################################

    /// <summary>
    /// Richiesta dettaglio ordine da arrivo dettagli piat
    /// </summary>
    public class ConfirmPiatDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {


        /// <summary>
        /// Chiave dettaglio ordine;
        /// </summary>
        [JsonProperty("idDettOrd")]
        public long IDDettOrd { get; set; }

        /// <summary>
        /// Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Same default of true as in the travel confirm request: omitting the flag means labels
        /// are requested.
        /// </summary>
        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;


        /// <summary>
        /// The order detail travels under "idDettOrd", not the "idDettOrdine" key that
        /// ConfirmTravelDetailModelRequest uses for the same kind of key.
        /// </summary>
        public ConfirmPiatDetailModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_PIAT_DETAIL;
        }
    }

    /// <summary>
    /// Risposta al messaggio di richiesta conferma dettaglio piat
    /// </summary>
    public class ConfirmPiatDetailModelResponse : BaseActionModelResponse
    {
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; }

        public ConfirmPiatDetailModelResponse() : base()
        {
        }

        public ConfirmPiatDetailModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    // #########################################################
    //   UNDO PIAT DETAIL
    // #########################################################
    /// <summary>
    /// Richiesta annullamento piat dettaglio
    /// </summary>
    public class UndoPiatDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// Chiave dettaglio ordine ;
        /// cosi si seleziona il solo dettaglio viaggio
        /// </summary>
        [JsonProperty("idDettOrd")]
        public long IDDettOrd { get; set; }

        /// <summary>
        /// Magazzino
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }


        /// <summary>
        /// Uses the same "idDettOrd" key as the confirm request but carries no print flag.
        /// </summary>
        public UndoPiatDetailModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.UNDO_PIAT_DETAIL;
        }
    }

    /// <summary>
    /// Risposta al messaggio richiesta annullamento conferma piat detail
    /// </summary>
    public class UndoPiatDetailModelResponse : BaseActionModelResponse
    {
        public UndoPiatDetailModelResponse() : base()
        {
        }

        public UndoPiatDetailModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }
    /// <summary>
    /// Richiesta di stampa
    /// </summary>
    public class PrintModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// Chiave dettaglio ordine;
        /// </summary>
        [JsonProperty("IDDettOrdine")]
        public long IDDettOrdine { get; set; }

        /// <summary>
        /// Chiave dettaglio viaggio;
        /// cosi si seleziona il solo dettaglio di viaggio
        /// </summary>
        [JsonProperty("IDDettViaggio")]
        public long? IDDettViaggio { get; set; }

        /// <summary>
        /// The key is "labelsToPrint", while the confirm and label-info requests use "lblToPrint"
        /// for a similar list.
        /// </summary>
        [JsonProperty("labelsToPrint")]
        public List<string> LabelsToPrint { get; set; }

        /// <summary>
        /// MagId is a non-nullable int here, so an unset store is sent as 0, unlike the int? MagId
        /// of the travel requests.
        /// </summary>
        [JsonProperty("magId")]
        public int MagId { get; set; }

        /// <summary>
        /// Defaults to BCSUP (1) rather than NULL, so a print request with no type set targets that
        /// label type.
        /// </summary>
        [JsonProperty("labelsType")]
        public EN_LABEL_TYPE LabelsType { get; set; } = EN_LABEL_TYPE.BCSUP;
        /// <summary>
        /// This class writes PascalCase keys ("IDDettOrdine", "IDDettViaggio", "ArrDep") where
        /// neighbouring classes use camelCase; Newtonsoft writes exactly these spellings. ArrDep
        /// defaults to ARR.
        /// </summary>
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; } = EN_ARRDEP.ARR;

        /// <summary>
        /// This class does not implement IBaseActionModelRequest, yet it still sets its code
        /// through the base property.
        /// </summary>
        public PrintModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.PRINT;
        }
    }

    /// <summary>
    /// Messaggio di richiesta per il settaggio della stampante di preferenza, memorizza lato servizio (backend) la stampante rivelata al momento del login che viene poi utilizzata in seguito 
    /// </summary>
    public class SetPrinterModelRequest : BaseActionModelRequest
    {
        [JsonProperty("PrinterCode")]
        public string PrinterCode { get; set; }

        public SetPrinterModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.SETPRINTER;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so SETPRINTER is assigned before PrinterCode;
        /// dropping ": this()" would skip that assignment.
        /// </summary>
        public SetPrinterModelRequest(string printerCode) : this()
        {
            this.PrinterCode = printerCode;
        }
    }

    /// <summary>
    /// Messaggio di richiesta che permette di sapere la stampante attualmente selezionata dall'utente
    /// </summary>
    public class GetPrinterModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// Carries no payload beyond the action code.
        /// </summary>
        public GetPrinterModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.GETPRINTER;
        }
    }

    /// <summary>
    /// Messaggio di richiesta dei parametri
    /// </summary>
    public class ParameterModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// The JSON key is "IDUser", although the property is named IDParameterUser.
        /// </summary>
        [JsonProperty("IDUser")]
        public int IDParameterUser { get; set; }

        /// <summary>
        /// The only constructor, so every instance is created with a user id; there is no
        /// parameterless form.
        /// </summary>
        public ParameterModelRequest(int idParameterUser)
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.GETPARAMETER;
            this.IDParameterUser = idParameterUser;
        }
    }

    public class DevInfoModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// The whole DevSysInfo object is nested under the single key "devInfo".
        /// </summary>
        [JsonProperty("devInfo")]
        public DevSysInfo DevInfo { get; set; }


        public DevInfoModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.DEVINFO;
        }
    }
    /// <summary>
    /// Holds the same label fields as ConfirmLabelModelRequest except RequestType, and is tagged
    /// GETLABELINFO; PrintLabels again defaults to true.
    /// </summary>
    public class LabelInfoModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("labelType")]
        public EN_LABEL_TYPE labelType { get; set; }
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }
        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set; }

        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public LabelInfoModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.GETLABELINFO;
        }
    }
    /// <summary>
    /// Label, ClientOrder and Viaggio are each null unless the response JSON supplies them.
    /// </summary>
    public class LabelInfoModelResponse : BaseActionModelResponse
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("clientOrder")]
        public ClienteProdData ClientOrder { get; set; }

        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }

        /// <summary>
        /// Recomputed on every read from Viaggio. With Newtonsoft's default settings a public
        /// getter is also written out, as "HasTravel"; having no setter, it is ignored when
        /// reading.
        /// </summary>
        public bool HasTravel
        {
            get => this.Viaggio != null;
        }
        public LabelInfoModelResponse() : base()
        {
        }

        public LabelInfoModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    public class ConfirmLabelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("labelType")]
        public EN_LABEL_TYPE labelType { get; set; }
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }
        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set; }
        /// <summary>
        /// "RequestType" is PascalCase while the other keys of this class are camelCase; the value
        /// is a free string with no enum behind it.
        /// </summary>
        [JsonProperty("RequestType")]
        public string requestType { get; set; }
        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;
        public ConfirmLabelModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_LABEL;
        }
    }
    public class ConfirmLabelModelResponse : BaseActionModelResponse
    {
        [JsonProperty("label")]
        public LabelModel Label { get; set; }
        [JsonProperty("clientOrder")]
        public ClienteProdData ClientOrder { get; set; }
        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }

        /// <summary>
        /// Reads NULL (0) when the response omits the key, since EN_LABEL_STATE has no other
        /// default.
        /// </summary>
        [JsonProperty("labelStateBefore")]
        public EN_LABEL_STATE LabelStateBefore { get; set; }

        public ConfirmLabelModelResponse() : base()
        {
        }

        public ConfirmLabelModelResponse(bool ok, string message = null)
        {
            this.Success = ok;
            this.Message = message;
        }
    }

    /// <summary>
    /// IDDeposito is sent as a string, so numeric store codes must be turned into text before this
    /// request is built.
    /// </summary>
    public class GetPrintersModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDDeposito")]
        public string IDDeposito { get; set; }

        public GetPrintersModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_GETPRINTERS;
        }
    }

    public class GetPrintersModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// These three properties have no JsonProperty, so they are written as "PrintAllColli",
        /// "PrintersCode" and "DefaultPrinterCode"; Newtonsoft matches names case-insensitively
        /// when reading.
        /// </summary>
        public bool? PrintAllColli { get; set; }
        public List<string> PrintersCode { get; set; }
        public string DefaultPrinterCode { get; set; }

        public GetPrintersModelResponse() : base()
        {
        }

        /// <summary>
        /// Sets only Message; Success keeps its default true, so a response built this way still
        /// reports success unless Success is set separately.
        /// </summary>
        public GetPrintersModelResponse(string message = null)
        {
            this.Message = message;
        }
    }

    public class GetLabelsModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDDeposito")]
        public string IDDeposito { get; set; }
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; }
        /// <summary>
        /// "IDRiferimento" holds a list here but a single string in AddLabelsModelRequest under the
        /// same key.
        /// </summary>
        [JsonProperty("IDRiferimento")]
        public List<string> IDRiferimentoList { get; set; }

        [JsonProperty("labelsType")]
        public EN_LABEL_TYPE LabelsType { get; set; } = EN_LABEL_TYPE.BCSUP;
        

        public GetLabelsModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_GETLABELS;
        }
    }
    public class GetLabelsModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// With no JsonProperty the list is written as "Labels".
        /// </summary>
        public List<LabelState> Labels { get; set; }

        public GetLabelsModelResponse() : base()
        {
        }

        public GetLabelsModelResponse(string message = null)
        {
            this.Message = message;
        }
    }
    public class AddLabelsModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDRiferimento")]
        public string IDRiferimento { get; set; }

        [JsonProperty("Create")]
        public bool Create { get; set; }

        [JsonProperty("Supporti")]
        public QtaSupporti Supporti { get; set; }

        /// <summary>
        /// Raw text of the choice for missing supports; PRT_CHOICE turns it into
        /// EN_PRINT_SUP_CHOICE.
        /// </summary>
        [JsonProperty("PrintChoice")]
        public string PrintChoice { get; set; }
        /// <summary>Scelta di stampa supporti mancanti</summary>
        public EN_PRINT_SUP_CHOICE PRT_CHOICE
        {
            // Null, empty or blank text gives NONE at once; any other text goes to ToEnum, which
            // compares member names exactly and does not trim, so "OK_ALL" gives OK_ALL (1) while
            // " OK_ALL" or "ok_all" gives NONE (0). With default Newtonsoft settings this getter
            // is also written as "PRT_CHOICE".
            get
            {
                if (string.IsNullOrWhiteSpace(this.PrintChoice))
                    return EN_PRINT_SUP_CHOICE.NONE;
                // NONE is passed as the fallback, and a boxed enum is never null, so ToEnum
                // returns NONE instead of throwing when no member name matches.
                return this.PrintChoice.ToEnum(EN_PRINT_SUP_CHOICE.NONE);
            }
        }

        /// <summary>
        /// Defaults to BCSUP, like the other label requests that carry a labelsType.
        /// </summary>
        [JsonProperty("labelsType")]
        public EN_LABEL_TYPE LabelsType { get; set; } = EN_LABEL_TYPE.BCSUP;




        public AddLabelsModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_ADDLABELS;
        }
    }
    public class AddLabelsModelResponse : BaseActionModelResponse
    {
        /// <summary>Returns true if are new supports</summary>
        public bool AreNew { get; set; }

        /// <summary>
        /// Written as "Labels"; the items are full LabelModel objects, unlike the LabelState items
        /// of GetLabelsModelResponse.
        /// </summary>
        public List<LabelModel> Labels { get; set; }

        public AddLabelsModelResponse() : base()
        {
        }

        public AddLabelsModelResponse(string message = null)
        {
            this.Message = message;
        }
    }

    public class GetLabelTemplateModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// No JsonProperty, so the keys are "EtiModel" and "EtiType"; both default to NULL (0)
        /// until set.
        /// </summary>
        public EN_ETI_MODEL EtiModel { get; set; }
        public EN_ETI_TYPE EtiType { get; set; }

        public GetLabelTemplateModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_GETLABEL_TEMPLATE;
        }
    }
    public class GetLabelTemplateModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// The template comes back as a single string under the key "Template".
        /// </summary>
        public string Template { get; set; }

        public GetLabelTemplateModelResponse() : base()
        {
        }
    }
    public class SetLabelStateModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDLabel")]
        public string IDLabel { get; set; }
        [JsonProperty("State")]
        public EN_LABEL_STATE LabelState { get; set; }
        /// <summary>
        /// MagId is a string in this class and in the next two requests, unlike the int? of the
        /// travel and label-info requests.
        /// </summary>
        [JsonProperty("magId")]
        public string MagId { get; set; }
        /// <summary>
        /// Defaults to ARR, so departures must be requested explicitly with DEP.
        /// </summary>
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; } = EN_ARRDEP.ARR;

        public SetLabelStateModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_SETLABELSTATE;
        }
    }
    public class SetLabelStateModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// These three properties have no JsonProperty and are read under their C# names;
        /// LabelStateBefore reads NULL if absent.
        /// </summary>
        public EN_LABEL_STATE LabelStateBefore { get; set; }
        public string IDRifEtichetta { get; set; }
        public List<LabelState> LabelStates { get; set; }

        public SetLabelStateModelResponse() : base()
        {
        }

        public SetLabelStateModelResponse(string message = null)
        {
            this.Message = message;
        }
    }
    public class ResetLabelStateModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// The label is identified here by its reference id under "IDRifEtichetta", not by
        /// "IDLabel" as in SetLabelStateModelRequest.
        /// </summary>
        [JsonProperty("IDRifEtichetta")]
        public string IDRifEtichetta { get; set; }
        [JsonProperty("magId")]
        public string MagId { get; set; }
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; } = EN_ARRDEP.ARR;

        public ResetLabelStateModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_RESETLABELSTATE;
        }
    }
    public class ResetLabelStateModelResponse : BaseActionModelResponse
    {
        public ResetLabelStateModelResponse() : base()
        {
        }

        public ResetLabelStateModelResponse(string message = null)
        {
            this.Message = message;
        }
    }

    /// <summary>
    /// Differs from LabelInfoModelRequest by one letter but carries IMS_GETLABELINFO (25) rather
    /// than GETLABELINFO (16), with string keys "IDLabel" and "magId".
    /// </summary>
    public class LabelsInfoModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDLabel")]
        public string IDLabel { get; set; }
        [JsonProperty("magId")]
        public string MagId { get; set; }

        public LabelsInfoModelRequest()
        {
            this.ACTION_REQ_CODE = EN_REQ_ACTION.IMS_GETLABELINFO;
        }
    }
    public class LabelsInfoModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// No JsonProperty, so these are written as "IDLabelRif" and "LabelStates".
        /// </summary>
        public string IDLabelRif { get; set; }
        public List<LabelStateExt> LabelStates { get; set; }

        public LabelsInfoModelResponse() : base()
        {
        }
    }

    #region Response specialistiche
    /// <summary>
    /// Esito del login
    /// </summary>
    public class LoginModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Dati utente
        /// </summary>
        [JsonProperty("user")]
        public UserModel User { get; set; }

        /// <summary>
        /// Lista parametri
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }

        public LoginModelResponse() : base()
        {
        }

        /// <summary>
        /// Same pattern as the other responses: loginOk replaces the default true, and User and
        /// Parameters stay null.
        /// </summary>
        public LoginModelResponse(bool loginOk, string message = null)
        {
            this.Success = loginOk;
            this.Message = message;
        }
    }

    /// <summary>
    /// Has no constructors of its own, so a new instance reports Success true and PrintedLabels 0.
    /// </summary>
    public class PrintModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Numero di etichette stampate
        /// </summary>
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; }
    }

    /// <summary>
    /// PrintAllColli is a nullable bool, so a reply that omits it stays distinguishable from an
    /// explicit false.
    /// </summary>
    public class PrintersModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Lista delle stampanti disponibili
        /// </summary>
        [JsonProperty("idPrintersList")]
        public List<string> IDPrintersList { get; set; }

        /// <summary>
        /// Id della stampante selezionata
        /// </summary>
        [JsonProperty("selectedPrinterId")]
        public int? SelectedPrinterId { get; set; }

        /// <summary>
        /// Stampante selezionata (codice alfanumerico)
        /// </summary>
        [JsonProperty("selectedPrinterCode")]
        public string SelectedPrinterCode { get; set; }

        /// <summary>
        /// Indica se stampare tutti i colli (tutto-o-nulla)
        /// </summary>
        [JsonProperty("printAllColli")]
        public bool? PrintAllColli { get; set; }
    }

    /// <summary>
    /// Newtonsoft fills object values with plain JSON types (long, double, string, bool) or JToken
    /// objects, so readers must convert each entry themselves.
    /// </summary>
    public class ParameterModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Lista parametri e relativi valori
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }
    }

    /// <summary>
    /// Adds nothing to the base; only Success and Message come back.
    /// </summary>
    public class SetPrinterModelResponse : BaseActionModelResponse
    {
    }

    public class GetPrinterModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Read under "printerCode", while SetPrinterModelRequest writes "PrinterCode"; Newtonsoft
        /// matches either spelling on read, but writes only the exact spelling given here.
        /// </summary>
        [JsonProperty("printerCode")]
        public string PrinterCode { get; set; }
    }

    #endregion
}

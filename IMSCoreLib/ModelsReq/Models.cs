using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IMSCoreLib.ModelsReq
{
    /// <summary>
    /// Each member name is sent to the server as the "action" string via ToString(), so renaming a
    /// member changes the wire value and the server will no longer recognise the request.
    /// </summary>
    public enum EN_REQ_ACTION
    {
        /// <summary>
        /// The default value for a request that never set its action; serializing it sends the
        /// literal "NONE".
        /// </summary>
        NONE = 0
        ,
        /// <summary>
        /// Get Travel Documents of a travel based on user, idTravel and TravelType (1: arrivi, 2: partenze)
        /// <para>idUser, IDViaggio, TipoViaggio</para>
        /// </summary>
        getDocumentiViaggio
        ,
        /// <summary>
        /// Get Travels in Type Arrivals based on user, loadingDate and magazzino
        /// <para>idUser, dataCarico, IDDeposito</para>
        /// </summary>
        getArrivi
        ,
        /// <summary>
        /// Get Travels in Type Departures based on user, loadingDate and magazzino
        /// <para>idUser, dataCarico, IDDeposito</para>
        /// </summary>
        getPartenze
        ,
        /// <summary>
        /// Get Mandante Documents based on user, IDMandante, dataCarico and Magazzino
        /// <para>idUser, IDMandante, dataCarico, IDDeposito</para>
        /// </summary>
        getDocumentiMandante
        ,
        /// <summary>
        /// Get Travels Arrivals in Mandante Format based on user, loadingDate and magazzino
        /// <para>idUser, dataCarico, IDDeposito</para>
        /// </summary>
        getArriviClienti
        ,
        /// <summary>
        /// Get Stato Documento Data based on user, IDDocumento and TipoViaggio(1: arrivi, 2: partenze e "": ambedue)
        /// <para>idUser, IDDocumento, TipoViaggio</para>
        /// </summary>
        getStatoDocumento
        ,
        /// <summary>
        /// Imposta la stampante utilizzata/selezionata
        /// <para>idUser, PrinterCode, IDDeposito</para>
        /// </summary>
        setPrinter
        ,
        /// <summary>
        /// Ritorna le informazioni della stampante selezionata
        /// <para>idUser, IDDeposito</para>
        /// </summary>
        getPrinter
        ,
        /// <summary>
        /// Stampa le etichette selezionate/passate dall'utente. Allo stesso tempo il documento dove sono state generate vengono cambiate come stampate/preparate.
        /// <para>idUser, IDDettViaggio, labelsToPrint, IDDeposito, magId, labelsType, ArrDep</para>
        /// </summary>
        print
        ,
        /// <summary>
        /// Conferma/Undo Documento a livello di database e avvisa il client.
        /// <para>idUser, IDDocumento, tipoViaggio, azione</para>
        /// </summary>
        confermaDocumento
        ,
        /// <summary>
        /// Annulla (torna a dacon) il Documento Viaggio in Arrivi o Partenze a livello di database e avvisa il client.
        /// <para>idUser, IDDocumento, TipoViaggio</para>
        /// </summary>
        annullaDocumento
        ,
        /// <summary>
        /// Verifica se l'utente è valido e autorizato, nel caso eseguire il login.
        /// <para>user, pwd, token</para>
        /// </summary>
        loginUser
        ,
        /// <summary>
        /// Ritorna le informazioni dell'etichetta richiesta: DocumentoViaggio
        /// <para>idUser, IDEtichetta, IDDeposito, TipoViaggio</para>
        /// </summary>
        getViaggioEtichetta
        ,
        /// <summary>
        /// Ritorna le informazioni dell'etichetta richiesta: DocumentoMandante
        /// <para>idUser, IDEtichetta, IDDeposito</para>
        /// </summary>
        getMandanteEtichetta
        ,
        /// <summary>
        /// Ritorna le informazioni dell'etichetta richiesta: IDDettViaggio (se maggiore di 0) altrimenti DocumentoMandante
        /// <para>idUser, IDEtichetta, IDDeposito, TipoViaggio</para>
        /// </summary>
        getEtichetta
    }

    /// <summary>
    /// ACTION_REQ_CODE
    /// </summary>
    public interface IBaseActionModelRequest
    {
        /// <summary>
        /// Lets callers read the action code without knowing the concrete request type.
        /// </summary>
        EN_REQ_ACTION ACTION_REQ_CODE { get; }
    }
    /// <summary>
    /// Common fields for every action request. The derived constructor must set ACTION_REQ_CODE,
    /// otherwise "action" serializes as "NONE".
    /// </summary>
    public class BaseActionModelRequest
    {
        /// <summary>
        /// This is computed from ACTION_REQ_CODE, so the enum member name is the value that
        /// actually goes on the wire.
        /// </summary>
        [JsonProperty("action")]       
        public string Action => ACTION_REQ_CODE.ToString();

        /// <summary>
        /// Excluded from JSON so the action is sent once, as the string in "action", not also as an
        /// enum number.
        /// </summary>
        [JsonIgnore]
        public EN_REQ_ACTION ACTION_REQ_CODE { get; set; }

        /// <summary>
        /// A null value is left out of the JSON entirely rather than sent as null. The same applies
        /// to userName and IDDeposito.
        /// </summary>
        [JsonProperty("idUser", NullValueHandling = NullValueHandling.Ignore)]
        public string IDUser { get; set; }

        [JsonProperty("userName", NullValueHandling = NullValueHandling.Ignore)]
        public string Username { get; set; }

        /// <summary>
        /// Sent as a string, although the request examples in this library show a bare number.
        /// </summary>
        [JsonProperty("IDDeposito", NullValueHandling = NullValueHandling.Ignore)]
        public string IDDeposito { get; set; }
    }

    /// <summary>
    /// Empty marker base so every reply type can be handled through one base type.
    /// </summary>
    public class BaseActionModelResponse
    {
    }


    /// <summary>
    /// Server replies carry their payload under "toDevice". T is the concrete response model.
    /// </summary>
    public class ToDeviceEntity<T>
    {
        [JsonProperty("toDevice")]
        public T Root { get; set; }
    }

    /// <summary>
    /// Wraps a request for sending. The content is serialized first and stored as a JSON string, so
    /// "fromDevice" holds escaped JSON text, not a nested object.
    /// </summary>
    public class FromDeviceRequest<T>
    {
        public Dictionary<string, string> FromDevice = new Dictionary<string, string>();
        public FromDeviceRequest(T content)
        {
            // Serialization happens once, here. Changes made to the content object after
            // construction are not reflected in the payload.
            FromDevice.Add("fromDevice", JsonConvert.SerializeObject(content));
        }
    }
}

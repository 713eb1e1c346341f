/*
 * Flat row returned by the server for one travel document, carrying both the travel's own fields
 * and the document's fields, mapped from short JSON keys by Newtonsoft attributes. Read-only
 * helpers derive display text, state enums and a QtaSupporti bundle from the raw fields. The *Out
 * strings and Supporti are marked JsonIgnore, but StateVia and State are not. Because Newtonsoft
 * writes public getters by default, those two appear in the output when a model is serialized; on
 * reading they are skipped because they have no setter.
 */
using System;

namespace IMSCoreLib.Models
{
    public class TravelDocModel
    {
        /// <summary>
        /// Non-nullable, so if the key is missing the value stays 0, unlike the nullable IDs below,
        /// which stay null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IDViaggio")]
        public long IDViaggio { get; set; }

        [Newtonsoft.Json.JsonProperty("tipo")]
        public string Tipo { get; set; }

        [Newtonsoft.Json.JsonProperty("IDAutomezzo")]
        public int? IDAutomezzo { get; set; }

        [Newtonsoft.Json.JsonProperty("IDVettore2")]
        public int? IDVettore2 { get; set; }

        [Newtonsoft.Json.JsonProperty("desVet2")]
        public string DesVettore2 { get; set; }

        [Newtonsoft.Json.JsonProperty("notAVV2")]
        public string NotAVV2 { get; set; }

        /// <summary>
        /// Travel state as raw text; read it through StateVia for the enum form.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("statoViaggio")]
        public string StatoViaggio { get; set; }

        /// <summary>
        /// Dates and times in this class are integers, not DateTime; a null or absent key leaves
        /// them null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataStaVia")]
        public int? DataStaVia { get; set; }

        [Newtonsoft.Json.JsonProperty("oraStaVia")]
        public int? OraStaVia { get; set; }

        [Newtonsoft.Json.JsonProperty("utenteStaVia")]
        public string UtenteStaVia { get; set; }



        /// <summary>
        /// Document-level fields start here; they arrive in the same JSON object as IDViaggio and
        /// the travel fields above.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IDDocumento")]
        public long IDDocumento { get; set; }

        [Newtonsoft.Json.JsonProperty("IDDocumentoBase")]
        public long IDDocumentoBase { get; set; }

        [Newtonsoft.Json.JsonProperty("IDLinea")]
        public string IDLinea { get; set; }

        [Newtonsoft.Json.JsonProperty("IDAutomezzoPre")]
        public string IDAutomezzoPre { get; set; }

        [Newtonsoft.Json.JsonProperty("targaPre")]
        public string TargaPre { get; set; }

        [Newtonsoft.Json.JsonProperty("IDAutomezzoSuc")]
        public string IDAutomezzoSuc { get; set; }

        [Newtonsoft.Json.JsonProperty("targaSuc")]
        public string TargaSuc { get; set; }

        [Newtonsoft.Json.JsonProperty("numero")]
        public string Numero { get; set; }

        [Newtonsoft.Json.JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }

        [Newtonsoft.Json.JsonProperty("dataConsegna")]
        public int? DataConsegna { get; set; }

        [Newtonsoft.Json.JsonProperty("data")]
        public int? Data { get; set; }

        [Newtonsoft.Json.JsonProperty("TipoDocumento")]
        public string TipoDocumento { get; set; }

        [Newtonsoft.Json.JsonProperty("notDoc")]
        public string NoteDocumento { get; set; }

        [Newtonsoft.Json.JsonProperty("IDMandante")]
        public int? IDMandante { get; set; }

        [Newtonsoft.Json.JsonProperty("ragSocMan")]
        public string RagSocMandante { get; set; }

        [Newtonsoft.Json.JsonProperty("IDOrigine")]
        public int? IDOrigine { get; set; }

        [Newtonsoft.Json.JsonProperty("ragSocOri")]
        public string RagSocOrigine { get; set; }

        [Newtonsoft.Json.JsonProperty("indOri")]
        public string IndOrigine { get; set; }

        [Newtonsoft.Json.JsonProperty("citOri")]
        public string CitOrigine { get; set; }

        [Newtonsoft.Json.JsonProperty("proOri")]
        public string ProOrigine { get; set; }

        /// <summary>
        /// Display-only text, excluded from JSON in both directions by JsonIgnore.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string OrigineOut
        {
            get
            {
                // String.Format turns a null argument into empty text, so a missing city still
                // yields a result: RagSocOrigine "Alfa" with CitOrigine null gives "Alfa " with a
                // trailing space, and both null give a single space.
                return String.Format("{0} {1}", RagSocOrigine, CitOrigine);
            }
        }

        [Newtonsoft.Json.JsonProperty("IDDestinazione")]
        public int? IDDestinazione { get; set; }

        [Newtonsoft.Json.JsonProperty("ragSocDes")]
        public string RagSocDestinazione { get; set; }

        [Newtonsoft.Json.JsonProperty("indDes")]
        public string IndDestinazione { get; set; }

        [Newtonsoft.Json.JsonProperty("citDes")]
        public string CitDestinazione { get; set; }

        [Newtonsoft.Json.JsonProperty("proDes")]
        public string ProDestinazione { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string DestinazioneOut
        {
            get
            {
                // Same format and null handling as OrigineOut, for the destination name and city.
                return String.Format("{0} {1}", RagSocDestinazione, CitDestinazione);
            }
        }

        [Newtonsoft.Json.JsonProperty("IDOrigineIni")]
        public int? IDOrigineIni { get; set; }

        [Newtonsoft.Json.JsonProperty("ragSocOriIni")]
        public string RagSocOrigineIni { get; set; }

        [Newtonsoft.Json.JsonProperty("indOriIni")]
        public string IndOrigineIni { get; set; }

        [Newtonsoft.Json.JsonProperty("citOriIni")]
        public string CitOrigineIni { get; set; }

        [Newtonsoft.Json.JsonProperty("proOriIni")]
        public string ProOrigineIni { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string OrigineIniOut
        {
            get
            {
                return String.Format("{0} {1}", RagSocOrigineIni, CitOrigineIni);
            }
        }

        [Newtonsoft.Json.JsonProperty("IDDestinazioneFin")]
        public int? IDDestinazioneFin { get; set; }

        [Newtonsoft.Json.JsonProperty("ragSocDesFin")]
        public string RagSocDestinazioneFin { get; set; }

        [Newtonsoft.Json.JsonProperty("indDesFin")]
        public string IndDestinazioneFin { get; set; }

        [Newtonsoft.Json.JsonProperty("citDesFin")]
        public string CitDestinazioneFin { get; set; }

        [Newtonsoft.Json.JsonProperty("proDesFin")]
        public string ProDestinazioneFin { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string DestinazioneFinOut
        {
            get
            {
                return String.Format("{0} {1}", RagSocDestinazioneFin, CitDestinazioneFin);
            }
        }

        [Newtonsoft.Json.JsonProperty("IDDestinatario")]
        public int? IDDestinatario { get; set; }

        /// <summary>
        /// Unlike the numeric IDs, this one and IDLinea, IDAutomezzoPre and IDAutomezzoSuc are
        /// strings, so Newtonsoft keeps their value as text.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IDCategoriaDestinazione")]
        public string IDCategoriaDestinazione { get; set; }

        /// <summary>
        /// Support quantities are nullable doubles; Supporti below copies them as they are, nulls
        /// included.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pallet")]
        public double? Pallet { get; set; }

        [Newtonsoft.Json.JsonProperty("palletEur")]
        public double? PalletEUR { get; set; }

        [Newtonsoft.Json.JsonProperty("bins")]
        public double? Bins { get; set; }

        [Newtonsoft.Json.JsonProperty("colli")]
        public double? Colli { get; set; }

        [Newtonsoft.Json.JsonProperty("roll")]
        public double? Roll { get; set; }

        [Newtonsoft.Json.JsonProperty("peso")]
        public double? Peso { get; set; }
        
        [Newtonsoft.Json.JsonProperty("IDEsterno")]
        public int? IDEsterno { get; set; }

        [Newtonsoft.Json.JsonProperty("info1Esterno")]
        public int? Info1Esterno { get; set; }

        /// <summary>
        /// The JSON key is IDEtichetta but the property is IDRifEtichetta; renaming the property
        /// does not change the wire key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IDEtichetta")]
        public int? IDRifEtichetta { get; set; }

        [Newtonsoft.Json.JsonProperty("stato")]
        public string Stato { get; set; }

        [Newtonsoft.Json.JsonProperty("dataSta")]
        public int? DataStato { get; set; }

        [Newtonsoft.Json.JsonProperty("oraSta")]
        public int? OraStato { get; set; }

        [Newtonsoft.Json.JsonProperty("utenteSta")]
        public string UtenteStato { get; set; }

        /// <summary>
        /// Ottiene lo stato del viaggio
        /// </summary>
        public EN_TRAVEL_STATE StateVia
        {
            get
            {
                // A null statoViaggio returns NULL without calling ToEnum.
                if (StatoViaggio == null)
                    return EN_TRAVEL_STATE.NULL;

                // NULL is passed as the fallback argument to ToEnum.
                return StatoViaggio.ToEnum(EN_TRAVEL_STATE.NULL);
            }
        }

        /// <summary>
        /// Ottiene lo stato della riga del documento
        /// </summary>
        public EN_TRAVELROW_STATE State
        {
            get
            {
                // Row state comes from stato, not statoViaggio, so a row and its travel can report
                // different states.
                if (Stato == null)
                    return EN_TRAVELROW_STATE.NULL;

                return Stato.ToEnum(EN_TRAVELROW_STATE.NULL);
            }
        }

        /// <summary>
        /// Ottiene i supporti del viaggio
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public QtaSupporti Supporti
        {
            get
            {
                // Builds a new QtaSupporti on every read, so changing the returned object does not
                // write back into this model. Note that Bins feeds StBins.
                return new QtaSupporti
                {
                    Colli = Colli,
                    PalletEUR = PalletEUR,
                    Pallet = Pallet,
                    Peso = Peso,
                    Roll = Roll,
                    StBins = Bins
                };
            }
        }

    }
}

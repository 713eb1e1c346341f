/*
 * Defines the models for a travel document line and its support quantities. ManDocModel carries
 * one document read from JSON: its travel, vehicle and second-carrier data, document identifiers
 * and dates, four parties each with ID, name, address, city and province, support counts and
 * weight, and state fields for both the travel and the document. Its extra properties format
 * parties for display, parse state strings into enums, and hand the counts to QtaSupporti, which
 * totals them with each quantity rounded up and renders them as a dictionary or short text.
 * ManLoadModel is a small load record.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace IMSCoreLib.Models
{
    /// <summary>
    /// Most numeric keys are nullable, so a missing or null JSON value becomes null. IDViaggio,
    /// IDDocumento and IDDocumentoBase are not nullable. They stay 0 when their key is absent,
    /// while an explicit JSON null for them makes Newtonsoft.Json raise a conversion error.
    /// </summary>
    public class ManDocModel
    {
        // Viaggio docuemento
        [JsonProperty("IDViaggio")]
        public Int64 IDViaggio { get; set; }

        [JsonProperty("tipo")]
        public String Tipo { get; set; }

        [JsonProperty("IDAutomezzo")]
        public Int32? IDAutomezzo { get; set; }

        [JsonProperty("targa")]
        public String Targa { get; set; }

        [JsonProperty("IDVettore2")]
        public Int32? IDVettore2 { get; set; }

        [JsonProperty("desVet2")]
        public String DesVettore2 { get; set; }

        [JsonProperty("notAVV2")]
        public String NotAVV2 { get; set; }

        [JsonProperty("statoViaggio")]
        public String StatoViaggio { get; set; }

        [JsonProperty("dataStaVia")]
        public Int32? DataStaVia { get; set; }

        [JsonProperty("oraStaVia")]
        public Int32? OraStaVia { get; set; }

        [JsonProperty("utenteStaVia")]
        public String UtenteStaVia { get; set; }


        //3) documento di viaggio
        [JsonProperty("IDDocumento")]
        public Int64 IDDocumento { get; set; }

        [JsonProperty("IDDocumentoBase")]
        public Int64 IDDocumentoBase { get; set; }

        [JsonProperty("IDLinea")]
        public String IDLinea { get; set; }

        [JsonProperty("IDAutomezzoPre")]
        public String IDAutomezzoPre { get; set; }

        [JsonProperty("targaPre")]
        public String TargaPre { get; set; }

        [JsonProperty("IDAutomezzoSuc")]
        public String IDAutomezzoSuc { get; set; }

        [JsonProperty("targaSuc")]
        public String TargaSuc { get; set; }

        [JsonProperty("numero")]
        public String Numero { get; set; }

        [JsonProperty("dataCarico")]
        public Int32? DataCarico { get; set; }

        [JsonProperty("dataConsegna")]
        public Int32? DataConsegna { get; set; }

        [JsonProperty("data")]
        public Int32? Data { get; set; }

        [JsonProperty("TipoDocumento")]
        public String TipoDocumento { get; set; }

        [JsonProperty("notDoc")]
        public String NoteDocumento { get; set; }

        [JsonProperty("IDMandante")]
        public Int32? IDMandante { get; set; }

        [JsonProperty("ragSocMan")]
        public String RagSocMandante { get; set; }

        [JsonProperty("IDOrigine")]
        public Int32? IDOrigine { get; set; }

        [JsonProperty("ragSocOri")]
        public String RagSocOrigine { get; set; }

        [JsonProperty("indOri")]
        public String IndOrigine { get; set; }

        [JsonProperty("citOri")]
        public String CitOrigine { get; set; }

        [JsonProperty("proOri")]
        public String ProOrigine { get; set; }

        /// <summary>
        /// Joins name and city with one space. Interpolation turns a null part into empty text, so
        /// a name "Depot" with no city yields "Depot " with a trailing space, and both missing
        /// yield a single space.
        /// </summary>
        [JsonIgnore]
        public String OrigineOut { get { return $"{RagSocOrigine} {CitOrigine}"; } }

        [JsonProperty("IDDestinazione")]
        public Int32? IDDestinazione { get; set; }

        [JsonProperty("ragSocDes")]
        public String RagSocDestinazione { get; set; }

        [JsonProperty("indDes")]
        public String IndDestinazione { get; set; }

        [JsonProperty("citDes")]
        public String CitDestinazione { get; set; }

        [JsonProperty("proDes")]
        public String ProDestinazione { get; set; }

        /// <summary>
        /// Same name-plus-city format as OrigineOut, built from the destination fields.
        /// </summary>
        [JsonIgnore]
        public String DestinazioneOut { get { return $"{RagSocDestinazione} {CitDestinazione}"; } }

        [JsonProperty("IDOrigineIni")]
        public Int32? IDOrigineIni { get; set; }

        [JsonProperty("ragSocOriIni")]
        public String RagSocOrigineIni { get; set; }

        [JsonProperty("indOriIni")]
        public String IndOrigineIni { get; set; }

        [JsonProperty("citOriIni")]
        public String CitOrigineIni { get; set; }

        [JsonProperty("proOriIni")]
        public String ProOrigineIni { get; set; }

        /// <summary>
        /// Same format, built from the Ini origin fields, which are kept separate from IDOrigine
        /// and its fields.
        /// </summary>
        [JsonIgnore]
        public String OrigineIniOut { get { return $"{RagSocOrigineIni} {CitOrigineIni}"; } }

        [JsonProperty("IDDestinazioneFin")]
        public Int32? IDDestinazioneFin { get; set; }

        [JsonProperty("ragSocDesFin")]
        public String RagSocDestinazioneFin { get; set; }

        [JsonProperty("indDesFin")]
        public String IndDestinazioneFin { get; set; }

        [JsonProperty("citDesFin")]
        public String CitDestinazioneFin { get; set; }

        [JsonProperty("proDesFin")]
        public String ProDestinazioneFin { get; set; }

        /// <summary>
        /// Same format, built from the Fin destination fields.
        /// </summary>
        [JsonIgnore]
        public String DestinazioneFinOut { get { return $"{RagSocDestinazioneFin} {CitDestinazioneFin}"; } }

        [JsonProperty("IDDestinatario")]
        public Int32? IDDestinatario { get; set; }

        [JsonProperty("IDCategoriaDestinazione")]
        public String IDCategoriaDestinazione { get; set; }

        [JsonProperty("pallet")]
        public Double? Pallet { get; set; }

        [JsonProperty("palletEur")]
        public Double? PalletEUR { get; set; }

        [JsonProperty("bins")]
        public Double? Bins { get; set; }

        [JsonProperty("colli")]
        public Double? Colli { get; set; }

        [JsonProperty("roll")]
        public Double? Roll { get; set; }

        [JsonProperty("peso")]
        public Double? Peso { get; set; }

        [JsonProperty("IDEsterno")]
        public Int32? IDEsterno { get; set; }

        [JsonProperty("info1Esterno")]
        public Int32? Info1Esterno { get; set; }

        /// <summary>
        /// The JSON key IDEtichetta maps to IDRifEtichetta, so the C# name and the key differ when
        /// tracing payloads.
        /// </summary>
        [JsonProperty("IDEtichetta")]
        public String IDRifEtichetta { get; set; }

        [JsonProperty("stato")]
        public String Stato { get; set; }

        [JsonProperty("dataSta")]
        public Int32? DataStato { get; set; }

        [JsonProperty("oraSta")]
        public Int32? OraStato { get; set; }

        [JsonProperty("utenteSta")]
        public String UtenteStato { get; set; }

        /// <summary>
        /// Parses StatoViaggio into EN_MAN_STATE by exact member name. Only null is checked up
        /// front; text that names no member, blank text included, also falls back to NULL. Because
        /// this property has no JsonIgnore, Newtonsoft.Json writes it when the model is serialized.
        /// </summary>
        public EN_MAN_STATE StateVia
        {
            get
            {
                if(StatoViaggio == null)
                    return EN_MAN_STATE.NULL;
                else
                    return StatoViaggio.ToEnum(EN_MAN_STATE.NULL);
            }
        }

        /// <summary>
        /// Parses the document's own Stato into EN_MANDOC_STATE, with the same fallback to NULL on
        /// null or unmatched text. It is also serialized, since it lacks JsonIgnore.
        /// </summary>
        public EN_MANDOC_STATE State
        {
            get
            {
                if (Stato == null)
                    return EN_MANDOC_STATE.NULL;
                else
                    return Stato.ToEnum(EN_MANDOC_STATE.NULL);
            }
        }
        //qta supporti e peso
        [JsonIgnore]
        public QtaSupporti Supporti
        {
            get
            {
                // Returns a fresh QtaSupporti on each read, with Bins copied to StBins. Edits to
                // the result do not reach this model.
                return new QtaSupporti()
                {
                    Colli = this.Colli,
                    PalletEUR = this.PalletEUR,
                    Pallet = this.Pallet,
                    Peso = this.Peso,
                    Roll = this.Roll,
                    StBins = this.Bins
                };
            }
        }
    }
    //Struttura informativa per il carico
    public class ManLoadModel
    {
        /// <summary>
        /// Holds only IDMandante, name and loading date, using the same JSON keys that
        /// ManDocHeadModel and ManDocModel use for these values.
        /// </summary>
        [JsonProperty("IDMandante")]
        public Int32 IDMandante { get; set; }

        [JsonProperty("ragioneSociale")]
        public String RagioneSociale { get; set; }
        [JsonProperty("dataCarico")]
        public Int32? DataCarico { get; set; }
    }

    //Struttura informativa per le qta supporti
    public class QtaSupporti
    {
        /// <summary>
        /// All quantities are nullable, and a null one counts as absent. Peso is never added to any
        /// of the totals below.
        /// </summary>
        public Double? Pallet { get; set; }

        public Double? PalletEUR { get; set; }

        public Double? StBins { get; set; }

        public Double? Roll { get; set; }

        public Double? Colli { get; set; }

        public Double? Peso { get; set; }

        /// <summary>
        /// Sums the five support counts, rounding each one up on its own before adding. For
        /// example, Pallet 1.2, PalletEUR 2 and Colli 0.5 give 2 + 2 + 1 = 5. Null counts are
        /// skipped and Peso is left out.
        /// </summary>
        public int TotSupporti
        {
            get
            {
                int tot = 0;
                if (Pallet.HasValue)
                    tot += (int)Math.Ceiling(Pallet.Value);
                if (PalletEUR.HasValue)
                    tot += (int)Math.Ceiling(PalletEUR.Value);
                if (StBins.HasValue)
                    tot += (int)Math.Ceiling(StBins.Value);
                if (Roll.HasValue)
                    tot += (int)Math.Ceiling(Roll.Value);
                if (Colli.HasValue)
                    tot += (int)Math.Ceiling(Colli.Value);
                return tot;
            }
        }

        /// <summary>
        /// Same sum as TotSupporti but without Colli, so the example above gives 4.
        /// </summary>
        public int TotSupportiNoColli
        {
            get
            {
                int tot = 0;
                if (Pallet.HasValue)
                    tot += (int)Math.Ceiling(Pallet.Value);
                if (PalletEUR.HasValue)
                    tot += (int)Math.Ceiling(PalletEUR.Value);
                if (StBins.HasValue)
                    tot += (int)Math.Ceiling(StBins.Value);
                if (Roll.HasValue)
                    tot += (int)Math.Ceiling(Roll.Value);
                return tot;
            }
        }

        /// <summary>
        /// Maps each positive count to its EN_SUP_TYPE, rounded up, so Pallet 1.5 gives PEDANA 2.
        /// Null, zero and negative counts get no entry, because a lifted comparison with null is
        /// false. Each key is added at most once, so Add never meets a duplicate.
        /// </summary>
        public Dictionary<EN_SUP_TYPE, Int32> ValuesInt
        {
            get
            {
                Dictionary<EN_SUP_TYPE, Int32> retval = new Dictionary<EN_SUP_TYPE, int>();
                if (Pallet > 0)
                    retval.Add(EN_SUP_TYPE.PEDANA, (int)Math.Ceiling(Pallet.Value));
                if (PalletEUR > 0)
                    retval.Add(EN_SUP_TYPE.EURO, (int)Math.Ceiling(PalletEUR.Value));
                if (Colli > 0)
                    retval.Add(EN_SUP_TYPE.COLLO, (int)Math.Ceiling(Colli.Value));
                if (StBins > 0)
                    retval.Add(EN_SUP_TYPE.STBIN, (int)Math.Ceiling(StBins.Value));
                if (Roll > 0)
                    retval.Add(EN_SUP_TYPE.ROLL, (int)Math.Ceiling(Roll.Value));
                return retval;
            }
        }

        /// <summary>
        /// Builds a short text from the positive counts in the order ped, eu, cl, bin, rol. Every
        /// part except ped starts with a space, so with no pallets the text begins with one, as in
        /// " eu:2 cl:5". Values print through Double.ToString under the current culture, so 1.5 may
        /// print with a comma. The text is empty when no count is positive.
        /// </summary>
        public String OutSupporti
        {
            get
            {
                String test = "";
                if (Pallet > 0)
                    test = $"{test}ped:{Pallet.ToString()}";
                if (PalletEUR > 0)
                    test = $"{test} eu:{PalletEUR.ToString()}";
                if (Colli > 0)
                    test = $"{test} cl:{Colli.ToString()}";             
                if (StBins > 0)
                    test = $"{test} bin:{StBins.ToString()}";                                             
                if (Roll > 0)
                    test = $"{test} rol:{Roll.ToString()}";

                return test;
            }
        }

        public QtaSupporti()
        {
        }

        /// <summary>
        /// The parameter order puts colli before stBins, unlike the property order, so positional
        /// arguments given in property order swap those two counts.
        /// </summary>
        public QtaSupporti(double? pallet, double? palletEUR, double? colli, double? stBins, double? roll, double? peso)
        {
            Pallet = pallet;
            PalletEUR = palletEUR;
            Colli = colli;
            StBins = stBins;
            Roll = roll;
            Peso = peso;
        }
    }
}

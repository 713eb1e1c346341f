/*
 * Carries a delivery summary for one IDMandante as read from JSON: support quantities and weight,
 * totals of handled and unhandled items, and a state code with its date, time and user. The
 * JsonIgnore properties derive the done and remaining counts, parse the state text into
 * EN_MAN_STATE, and bundle the quantities into a QtaSupporti for totals and display.
 */
using System;
using Newtonsoft.Json;

namespace IMSCoreLib.Models
{
    //Struttura informativa per la consegna 
    public class ManDocHeadModel
    {
        [JsonProperty("IDMandante")]
        public Int32 IDMandante { get; set; }

        [JsonProperty("ragioneSociale")]
        public String RagioneSociale { get; set; }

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


        [JsonProperty("totali")]
        public Int32? Tot { get; set; }

        [JsonProperty("gestibili")]
        public Int32? TotCanDo { get; set; }

        [JsonProperty("nonGestiti")]
        public Int32? TotToDo { get; set; }

        /// <summary>
        /// Falls back to Tot when TotToDo is missing. If both are null, reading Tot.Value throws
        /// InvalidOperationException.
        /// </summary>
        [JsonIgnore]
        public Int32 TotToDoInt
        {
            get
            {
                if (TotToDo.HasValue)
                    return TotToDo.Value;
                else
                    return Tot.Value;
            }
        }

        /// <summary>
        /// Items done is Tot minus the remaining count. Tot 10 with TotToDo 3 gives 7, and Tot 10
        /// with TotToDo null gives 0. A null Tot gives 0 without ever reading TotToDoInt.
        /// </summary>
        [JsonIgnore]
        public Int32 TotDoneInt
        {
            get
            {
                if (Tot.HasValue)
                    return (Tot.Value - TotToDoInt);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Tot minus TotDoneInt, which works out to the remaining count: Tot 10 with 7 done gives
        /// 3. Returns null when Tot is null.
        /// </summary>
        [JsonIgnore]
        public Int32? DataDiff
        {
            get
            {
                var tot = Tot;
                var done = TotDoneInt;
                if(tot.HasValue)
                    return (tot - done);
                else
                    return null;
            }
        }


        [JsonProperty("statoMandante")]
        public String Stato { get; set; }

        [JsonProperty("dataStaMan")]
        public Int32? DataStato { get; set; }

        [JsonProperty("oraStaMan")]
        public Int32? OraStato { get; set; }

        [JsonProperty("utenteStatoMan")]
        public String UtenteStato { get; set; }

        /// <summary>
        /// Blank text gives NULL. Other text goes to ToEnum, which needs an exact, case-sensitive
        /// member name and otherwise also falls back to NULL.
        /// </summary>
        [JsonIgnore]
        public EN_MAN_STATE State
        {
            get
            {
                if (String.IsNullOrWhiteSpace(Stato))
                    return EN_MAN_STATE.NULL;
                else
                    return Stato.ToEnum(EN_MAN_STATE.NULL);
            }
        }
        //qta supporti e peso
        [JsonIgnore]
        public QtaSupporti Supporti
        {
            get
            {
                // Builds a new QtaSupporti on every read, copying Bins into StBins, so edits to
                // the returned object do not change this model.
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
}

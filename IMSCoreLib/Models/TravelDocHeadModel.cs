/*
 * Carries a travel header read from JSON: vehicle, second carrier, loading date, pallet places,
 * travel state with its date, time and user, and item totals. The JsonIgnore properties derive the
 * done and remaining counts, parse the state into EN_TRAVEL_STATE and expose DesVettore2 as
 * Autista, repeating the count logic of ManDocHeadModel.
 */
using System;
using Newtonsoft.Json;

namespace IMSCoreLib.Models
{
    public class TravelDocHeadModel
    {

        public TravelDocHeadModel()
        {
 
        }
        [JsonProperty("IDViaggio")]
        public Int64 IDViaggio { get; set; }

        [JsonProperty("IDAutomezzo")]
        public String IDAutomezzo { get; set; }

        [JsonProperty("targa")]
        public String Targa { get; set; }

        [JsonProperty("IDVettore2")]
        public String IDVettore2 { get; set; }

        [JsonProperty("desVet2")]
        public String DesVettore2 { get; set; }

        [JsonProperty("notAVV2")]
        public String NotAVV2 { get; set; }

        [JsonProperty("dataCarico")]
        public Int32? DataCarico { get; set; }

        [JsonProperty("PostiPallet")]
        public Int32? PostiPallet { get; set; }

        [JsonProperty("statoViaggio")]
        public String StatoViaggio { get; set; }

        [JsonProperty("dataStaVia")]
        public Int32? DataStaVia { get; set; }

        [JsonProperty("oraStaVia")]
        public Int32? OraStaVia { get; set; }

        [JsonProperty("utenteStaVia")]
        public String UtenteStaVia { get; set; }


        [JsonProperty("totali")]
        public Int32? Tot { get; set; }

        [JsonProperty("gestibili")]
        public Int32? TotCanDo { get; set; }

        [JsonProperty("nonGestiti")]
        public Int32? TotToDo { get; set; }

        /// <summary>
        /// Falls back to Tot when TotToDo is null. If both are null, Tot.Value throws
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
        /// Tot minus the remaining count. Tot 8 with TotToDo 8 gives 0, Tot 8 with TotToDo null
        /// also gives 0, and a null Tot gives 0.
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
        /// Blank or whitespace text gives NULL before ToEnum is called. Any other text must equal a
        /// member name exactly, or it also maps to NULL.
        /// </summary>
        [JsonIgnore]
        public EN_TRAVEL_STATE State
        {
            get
            {

                if (String.IsNullOrWhiteSpace(StatoViaggio))
                    return EN_TRAVEL_STATE.NULL;
                else
                    return StatoViaggio.ToEnum(EN_TRAVEL_STATE.NULL);
            }
        }

        /// <summary>
        /// Read-only alias of DesVettore2 that is not serialized.
        /// </summary>
        [JsonIgnore]
        public String Autista
        {
            get
            {
                return this.DesVettore2;
            }
        }

    }
}

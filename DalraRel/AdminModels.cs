/*
 * JSON shapes for the signed-in user, the list of Mag entries it carries, and a document state
 * with its date and time. Newtonsoft attributes map each one to its wire name. UserModel adds two
 * computed flags that only read the deserialized data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraRel
{
    public class UserModel
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("date")]
        public int? Date { get; set; }

        [JsonProperty("time")]
        public int? Time { get; set; }

        [JsonProperty("id_user")]
        public string IdUser { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("defaultPrinterId")]
        public int? DefaultPrinterId { get; set; }

        [JsonProperty("defaultPrinterCode")]
        public string DefaultPrinterCode { get; set; }

        [JsonProperty("magList")]
        public List<MagModel> MagList { get; set; }

        /// <summary>
        /// True only when the list has exactly one entry and that entry's IdMag is positive. A null
        /// list, an empty one, two or more entries, or a single entry with IdMag 0 all give false.
        /// </summary>
        public bool HasFixedMag
        {
            get
            {
                return MagList != null && MagList.Count == 1 && MagList[0].IdMag > 0;
            }
        }
        /// <summary>
        /// A user counts as valid once IdUser is neither null nor empty; no other field is checked.
        /// </summary>
        public bool IsOk {  get { return !string.IsNullOrEmpty(IdUser); } }
    }

    public class MagModel
    {
        [JsonProperty("idMag")]
        public int IdMag { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class StateModel
    {
        [JsonProperty("docState")]
        public EN_DOC_STATE DocState { get; set; }

        [JsonProperty("time")]
        public int? Time { get; set; }

        [JsonProperty("date")]
        public int? Date { get; set; }
    }
}

/*
 * Maps a document record from JSON. The wire names keep their own casing and sometimes differ from
 * the property names, as "DatBolla" does for DataBolla. Two computed flags tell whether a customer
 * or a supplier ID is present, and JsonIgnore keeps them out of serialization.
 */
using Newtonsoft.Json;

namespace DalraRel
{
    public class DocumentoModel
    {
        [JsonProperty("idDocumento")]
        public int IDDocumento { get; set; }

        [JsonProperty("NDoc")]
        public string NDoc { get; set; }

        [JsonProperty("DataDoc")]
        public int? DataDoc { get; set; }

        [JsonProperty("TipoDoc")]
        public EN_DOC_TYPE TipoDoc { get; set; }

        [JsonProperty("IDCliente")]
        public int? IDCliente { get; set; }

        [JsonProperty("desCliente")]
        public string DesCliente { get; set; }

        [JsonProperty("codCliente")]
        public string CodCliente { get; set; }

        [JsonProperty("IDFornitore")]
        public int? IDFornitore { get; set; }

        [JsonProperty("desFornitore")]
        public string DesFornitore { get; set; }

        [JsonProperty("codFornitore")]
        public string CodFornitore { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("Stato")]
        public string Stato { get; set; }

        [JsonProperty("StatoExt")]
        public string StatoExt { get; set; }

        [JsonProperty("NBolla")]
        public string NBolla { get; set; }

        [JsonProperty("DatBolla")]
        public int? DataBolla { get; set; }

        [JsonProperty("Note")]
        public string Note { get; set; }

        [JsonProperty("NColliD")]
        public int? NColliD { get; set; }

        [JsonProperty("NColliND")]
        public int? NColliND { get; set; }

        /// <summary>
        /// The lifted comparison on int? makes a null IDCliente give false, as zero and negative
        /// IDs do, so 12 gives true and null gives false. HasFornitore applies the same rule to
        /// IDFornitore.
        /// </summary>
        [JsonIgnore]
        public bool HasCliente { get { return IDCliente > 0; } }

        [JsonIgnore]
        public bool HasFornitore { get { return IDFornitore > 0; } }
    }
}

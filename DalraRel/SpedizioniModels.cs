/*
 * Models for travels, their rows, customer and product groupings, and support quantities, read
 * from JSON. TravelModel extends TravelHeadModel with dates, rows and customers. Each
 * TravelRowModel links to one or two DettOrdine records and uses IsTratta to choose between them.
 * CliPiatRowModel and ClienteProdData group rows with their label states. QtaSupporti turns
 * fractional support quantities into integer totals, a per-type map and a short text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraRel
{
    public class TravelHeadModel
    {
        /// <summary>
        /// Write-only alias: JSON with either "IDViaggio" or "id_viaggio" fills IDViaggio, but
        /// serialization writes only "id_viaggio" because this property has no getter. If both keys
        /// arrive, the one read last wins.
        /// </summary>
        [JsonProperty("IDViaggio")]
        public long IDViaggio2 { set { IDViaggio = value; } }

        [JsonProperty("id_viaggio")]
        public long IDViaggio { get; set; }

        [JsonProperty("targa")]
        public string Targa { get; set; }

        [JsonProperty("autista1")]
        public string Autista1 { get; set; }

        [JsonProperty("autista2")]
        public string Autista2 { get; set; }

        [JsonProperty("noteAut")]
        public string NoteAut { get; set; }

        [JsonProperty("presa")]
        public string Presa { get; set; }

        [JsonProperty("postiPallet")]
        public int PostiPallet { get; set; }

        [JsonProperty("stateInfo")]
        public StateModel StateInfo { get; set; }

        /// <summary>
        /// String concatenation treats null as empty, so Autista1 "A" with a null Autista2 gives "A
        /// " with a trailing space, and two nulls give a single space.
        /// </summary>
        [JsonIgnore]
        public string Autista { get { return Autista1 + " " + Autista2; } }
    }

    public class TravelModel : TravelHeadModel
    {
        [JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }

        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }

        [JsonProperty("oraChiusCarico")]
        public int? OraChiusCarico { get; set; }

        [JsonProperty("dettaglio")]
        public List<TravelRowModel> Rows { get; set; }

        [JsonProperty("clienti")]
        public List<Cliente> Clienti { get; set; }

        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        /// <summary>
        /// Without JsonProperty this maps to the key "Comuni" under default Newtonsoft naming.
        /// </summary>
        public List<Comune> Comuni { get; set; }
    }

    public class TravelRowModel
    {
        [JsonProperty("idViaggio")]
        public long IDViaggio { get; set; }

        [JsonProperty("idDettViaggio")]
        public long IDDettViaggio { get; set; }

        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }


        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }

        [JsonProperty("idLocCarico")]
        public int IDLocCarico { get; set; }

        [JsonProperty("idLocScarico")]
        public int IDLocScarico { get; set; }

        [JsonProperty("qtaSup")]
        public QtaSupporti QtaSup { get; set; }

        [JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }

        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }

        [JsonProperty("destinazioneOut")]
        public string DestinazioneOut { get; set; }


        [JsonProperty("dettOrdine")]
        public DettOrdine DettOrdine { get; set; }

        [JsonProperty("dettOrdineTratta")]
        public DettOrdine DettOrdineTratta { get; set; }

        [JsonProperty("state")]
        public EN_ROW_STATE RowState { get; set; }

        [JsonProperty("Labels")]
        public List<LabelState> Labels { get; set; }

        /// <summary>
        /// Depends only on DettOrdine: a null DettOrdine counts as no tratta, even when
        /// DettOrdineTratta is set.
        /// </summary>
        [JsonIgnore]
        public bool IsTratta
        {
            get
            {
                return DettOrdine == null ? false : DettOrdine.IsTratta;
            }
        }

        [JsonIgnore]
        public string DestFinale
        {
            get
            {
                // A tratta row reads from DettOrdineTratta and any other row from DettOrdine; a
                // missing record gives null rather than throwing. CaricoIniziale below makes the
                // same choice.
                return IsTratta ? DettOrdineTratta?.DestFinale : DettOrdine?.DestFinale;
            }
        }

        [JsonIgnore]
        public string CaricoIniziale
        {
            get
            {
                return IsTratta ? DettOrdineTratta?.CaricoIniziale : DettOrdine?.CaricoIniziale;
            }
        }
    }

    public class CliPiatRowModel
    {
        [JsonProperty("group")]
        public int Group { get; set; }

        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }

        [JsonProperty("idProd")]
        public int? IDProd { get; set; }

        /// <summary>
        /// These four names have no JsonProperty, so they map by their own names.
        /// </summary>
        public string NomePod { get; set; }
        public string CaricoIniz { get; set; }
        public string NomePiat { get; set; }
        public string DestScarico { get; set; }

        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }

        [JsonProperty("qtaSup")]
        public QtaSupporti QtaSup { get; set; }

        [JsonProperty("dataPart")]
        public int? DataPart { get; set; }

        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("note2")]
        public string Note2 { get; set; }

        [JsonProperty("state")]
        public EN_ROW_STATE STATE { get; set; }

        /// <summary>
        /// Unlike the TravelRowModel list, this has no JsonProperty and maps from "Labels".
        /// </summary>
        public List<LabelState> Labels { get; set; }


        /// <summary>
        /// Counts only labels in state CON, and a null list counts as zero, so TotDoneLabels never
        /// exceeds TotLabels.
        /// </summary>
        public int TotDoneLabels
        {
            get
            {
                return Labels == null ? 0 : Labels.Where(l => l.State == EN_LABEL_STATE.CON).Count();
            }
        }
        public int TotLabels
        {
            get
            {
                return Labels == null ? 0 : Labels.Count;
            }
        }

        /// <summary>
        /// Uses only the first label's IDRif and keeps its last three characters when it is longer
        /// than three. "A1234" gives "234", while a three-character or blank IDRif, or no labels at
        /// all, give null.
        /// </summary>
        public string LabelRif3
        {
            get
            {
                if (Labels != null && Labels.Count > 0 && !string.IsNullOrWhiteSpace(Labels[0].IDRif))
                {
                    var idrif = Labels[0].IDRif;
                    var len = idrif.Length;
                    if (len > 3)
                    {
                        return idrif.Substring(len - 3);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The hyphen appears only when both names are non-blank. "X" and "Y" give "X-Y", "" and
        /// "Y" give "Y", and two nulls give an empty string.
        /// </summary>
        public string Carico { get { return NomePiat + (!string.IsNullOrWhiteSpace(NomePiat) && !string.IsNullOrWhiteSpace(NomePod) ? "-" : "") + NomePod; } }
    }

    /// <summary>
    /// The properties have no JsonProperty, so they map by their own names, and each is nullable so
    /// a missing quantity stays null.
    /// </summary>
    public class QtaSupporti
    {
        public double? Pedane { get; set; }
        public double? Euro { get; set; }
        public double? Cestoni { get; set; }
        public double? StBins { get; set; }
        public double? Roll { get; set; }
        public double? Colli { get; set; }
        public double? Peso { get; set; }

        /// <summary>
        /// Each non-null quantity is rounded up on its own before it is added, so Pedane 1.2 and
        /// Euro 0.5 give 2 + 1 = 3, not 2. A negative amount still counts: -1.5 rounds up to -1.
        /// Peso is never included.
        /// </summary>
        public int TotSupporti
        {
            get
            {
                int tot = 0;
                if (Pedane != null)
                {
                    tot += (int)Math.Ceiling((double)Pedane);
                }
                if (Euro != null)
                {
                    tot += (int)Math.Ceiling((double)Euro);
                }

                if (Cestoni != null)
                {
                    tot += (int)Math.Ceiling((double)Cestoni);
                }
                if (StBins != null)
                {
                    tot += (int)Math.Ceiling((double)StBins);
                }
                if (Roll != null)
                {
                    tot += (int)Math.Ceiling((double)Roll);
                }
                if (Colli != null)
                {
                    tot += (int)Math.Ceiling((double)Colli);
                }

                return tot;
            }
        }

        /// <summary>
        /// Rounds each type up the same way as TotSupporti but leaves out Colli, so Pedane 2 and
        /// Colli 4.5 give 2 here and 7 there.
        /// </summary>
        public int TotSupportiNoColli
        {
            get
            {
                int tot = 0;
                if (Pedane != null)
                {
                    tot += (int)Math.Ceiling((double)Pedane);
                }
                if (Euro != null)
                {
                    tot += (int)Math.Ceiling((double)Euro);
                }

                if (Cestoni != null)
                {
                    tot += (int)Math.Ceiling((double)Cestoni);
                }
                if (StBins != null)
                {
                    tot += (int)Math.Ceiling((double)StBins);
                }
                if (Roll != null)
                {
                    tot += (int)Math.Ceiling((double)Roll);
                }

                return tot;
            }
        }

        /// <summary>
        /// Only quantities above zero are added, and a null compares false through the lifted
        /// operator. Each type is added once, so Add never meets a duplicate key; Roll 0.3 becomes
        /// ROLL mapped to 1.
        /// </summary>
        public Dictionary<EN_SUP_TYPE, int> ValuesInt
        {
            get
            {
                var col = new Dictionary<EN_SUP_TYPE, int>();
                if (Pedane > 0) col.Add(EN_SUP_TYPE.PEDANA, (int)Math.Ceiling((double)Pedane));
                if (Euro > 0) col.Add(EN_SUP_TYPE.EURO, (int)Math.Ceiling((double)Euro));
                if (Colli > 0) col.Add(EN_SUP_TYPE.COLLO, (int)Math.Ceiling((double)Colli));
                if (StBins > 0) col.Add(EN_SUP_TYPE.STBIN, (int)Math.Ceiling((double)StBins));
                if (Roll > 0) col.Add(EN_SUP_TYPE.ROLL, (int)Math.Ceiling((double)Roll));
                if (Cestoni > 0) col.Add(EN_SUP_TYPE.CESTONE, (int)Math.Ceiling((double)Cestoni));
                return col;
            }
        }

        /// <summary>
        /// Only positive quantities appear, each tag after the first with a leading space, so Euro
        /// 2 alone gives " eu:2". The numbers use double.ToString under the current culture, so 1.5
        /// may read "1,5".
        /// </summary>
        public string OutSupporti
        {
            get
            {
                string s = "";
                if (Pedane > 0) s += "ped:" + Pedane.ToString();
                if (Euro > 0) s += " eu:" + Euro.ToString();
                if (Colli > 0) s += " cl:" + Colli.ToString();
                if (StBins > 0) s += " bin:" + StBins.ToString();
                if (Roll > 0) s += " rol:" + Roll.ToString();
                if (Cestoni > 0) s += " ces:" + Cestoni.ToString();

                return s;
            }
        }
    }

    public class Localita
    {
        public long IDLoc { get; set; }
        public string Loc { get; set; }
    }

    public class Comune
    {
        public long IDComune { get; set; }
        public string Descrizione { get; set; }
    }

    public class Cliente
    {
        public long IDCliente { get; set; }
        public string Nome { get; set; }
    }

    public class DettOrdine
    {
        public long IDDettOrdine { get; set; }
        public int IDPod { get; set; }
        public int IDPodDes { get; set; }
        public int? DataPart { get; set; }
        public int? DataScarico { get; set; }
        public long? IDRDett { get; set; }
        public string CaricoIniziale { get; set; }
        public string Dest { get; set; }
        public string DestFinale { get; set; }
        public int? IDProd { get; set; }
        public int? LocCarico { get; set; }
        public int? LocScarico { get; set; }
        public string CliCarico { get; set; }
        public int? IDLocPresso { get; set; }
        public int? MagRitiro { get; set; }
        public int? NumTratta { get; set; }
        public bool TrasfAccess { get; set; }
        public string Prod { get; set; }
        public string TargaPrevLast { get; set; }
        public string InfTarga { get; set; }

        /// <summary>
        /// True when IDRDett holds any value other than zero, negative ones included; null and 0
        /// both give false.
        /// </summary>
        public bool IsTratta
        {
            get
            {
                return IDRDett != null && IDRDett != 0;
            }
        }

    }

    public class ClienteProdDataHead
    {
        public int IDCliente { get; set; }
        public string NomeCliente { get; set; }
        public int IDProd { get; set; }
        public string NomeProd { get; set; }

        public long DataInt1 { get; set; }
        public long DataInt2 { get; set; }

        /// <summary>
        /// The absolute gap between the two values, so the order does not matter: 95 and 100 give 5
        /// either way.
        /// </summary>
        public long DataDiff { get { return Math.Abs(DataInt1 - DataInt2); } }
        /// <summary>
        /// " - NomeProd" is appended only when NomeProd is non-blank, so "C" and "P" give "C - P",
        /// and "C" with a blank product gives "C".
        /// </summary>
        public string Description { get { return NomeCliente + (!string.IsNullOrWhiteSpace(NomeProd) ? " - " + NomeProd : ""); } }

    }

    public class ClienteProdData : ClienteProdDataHead
    {
        /// <summary>
        /// A public field rather than a property; under default settings Newtonsoft still maps it
        /// by the name PiatRows.
        /// </summary>
        public List<CliPiatRowModel> PiatRows;
    }
}

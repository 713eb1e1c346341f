/*
 * Holds a travel header and its rows for display, filled from the server's header and row models.
 * The constructor copies the header fields and builds one TravelRowViewModel per row, giving each
 * row the header and the direction. Rows is null when no row list is given. DataScarico and
 * OraChiusCarico are never set here and stay null.
 */
namespace IMSClient
{
    using System.Collections.Generic;
    using System.Linq;
    using IMSCoreLib;
    using IMSCoreLib.Models;

    public class TravelViewModel
    {
        public long IDViaggio { get; set; }
        public string Targa { get; set; }
        public string Autista { get; set; }
        public string Note { get; set; }
        public EN_TRAVEL_STATE State { get; set; }
        public int? DataCarico { get; set; }
        public int? DataScarico { get; set; }
        public int? OraChiusCarico { get; set; }
        public int? PostiPallet { get; set; }
        public List<TravelRowViewModel> Rows { get; set; }

        /// <summary>
        /// The presenter uses this as its starting value, with Rows null until the first load.
        /// </summary>
        public TravelViewModel() { }

        public TravelViewModel(TravelDocHeadModel travel, List<TravelDocModel> travelRows, EN_ARRDEP arrdep)
        {
            IDViaggio = travel.IDViaggio;
            Targa = travel.Targa;
            Autista = travel.Autista;
            DataCarico = travel.DataCarico;
            PostiPallet = travel.PostiPallet;
            State = travel.State;
            // Note is filled from the header's NotAVV2 field.
            Note = travel.NotAVV2;
            Rows = travelRows != null ? travelRows.Select(r => new TravelRowViewModel(r, travel, arrdep)).ToList() : null;
        }
    }
}

/*
 * Holds one travel row as display-ready values for the client UI. The constructor copies fields
 * from a TravelDocModel and the state of its TravelDocHeadModel, turning dates into strings and
 * bundling quantities into a QtaSupporti. Computed properties derive label counts, a short label
 * reference and a lock flag. Labels starts empty and is filled by callers, and ContainLabel
 * searches it. TimedSelected works as a highlight that clears itself after about two seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IMSCoreLib;
using IMSCoreLib.Models;

namespace IMSClient
{
    public class TravelRowViewModel : BaseViewModel
    {
        #region properties

        public Int64 IDDocumento { get; set; }        
        public Int64 IDDocumentoBase { get; set; }
        public Int64 IDViaggio { get; set; }
        public String OrigineOut { get; set; }
        public String DestinazioneOut { get; set; }
        public String OrigineInizialeOut { get; set; }
        public String DestinazioneFinaleOut { get; set; }
        public String DataCaricoOut { get; set; }
        public String DataScaricoOut { get; set; }
        public String ClienteOut { get; set; }
        public QtaSupporti QtaSup { get; set; }
        public EN_TRAVEL_STATE TravelState { get; set; }
        public EN_TRAVELROW_STATE RowState { get; set; }
        public List<LabelStateModel> Labels { get; set; }
        public EN_ARRDEP ArrDep { get; set; }
        public String CitOrigine { get; set; }
        public String CitDestinazione { get; set; }
        public String IDRifEtichetta { get; set; }

        public Int32 TotLabels
        {
            get
            {
                if (Labels == null) return 0;
                return Labels.Count();
            }
        }
        public Int32 TotDoneLabels
        {
            get
            {
                if (Labels == null) return 0;
                // Counts only labels in the CON state, so TotDoneLabels never exceeds
                // TotLabels.
                return Labels.Where(l => l.State == EN_LABEL_STATE.CON).Count();
            }
        }        
        public string LabelRif3
        {
            get
            {
                // Returns null when Labels is null or empty, when the first label's IDRif is
                // blank, or when it has three or fewer characters. For example, "ABC12345" gives
                // "345", while "123" gives null because the length must exceed 3.
                if (this.Labels != null && this.Labels.Count > 0 && !String.IsNullOrWhiteSpace(this.Labels[0].IDRif))
                {
                    var l = this.Labels[0].IDRif.Length;
                    if(l > 3)
                    {
                        return this.Labels[0].IDRif.Substring(l - 3);
                    }
                }
                return null;
            }
        }

        public Boolean IsLocked
        {
            get 
            { 
                // A blocked travel locks every row, whatever the row's own state.
                return RowState == EN_TRAVELROW_STATE.BLO || TravelState == EN_TRAVEL_STATE.BLO;
            }
        }
        public String TargaPre { get; set; }
        public String TargaSuc { get; set; }
        #endregion

        public TravelRowViewModel(TravelDocModel travelRow, TravelDocHeadModel travel, EN_ARRDEP arrdep)
        {
            // An exception here, such as a null travelRow or travel, is passed to App.TrackError
            // and swallowed. The object then keeps whatever was assigned before the failing line.
            try
            {
                this.IDViaggio = travelRow.IDViaggio;
                this.IDDocumento = travelRow.IDDocumento;
                this.IDDocumentoBase = travelRow.IDDocumentoBase;
                this.OrigineOut = travelRow.OrigineOut;
                this.OrigineInizialeOut = travelRow.OrigineIniOut;
                this.DestinazioneOut = travelRow.DestinazioneOut;
                this.DestinazioneFinaleOut = travelRow.DestinazioneFinOut;
                this.CitOrigine = travelRow.CitOrigine;
                this.CitDestinazione = travelRow.CitDestinazione;
                this.ClienteOut = travelRow.RagSocMandante;
                // Labels is not taken from travelRow; it begins empty, so TotLabels is 0 until
                // callers add labels.
                this.Labels = new List<LabelStateModel>();
                this.TargaPre = travelRow.TargaPre;
                this.TargaSuc = travelRow.TargaSuc;
                // A null date stays null through the conditional access instead of being
                // formatted.
                this.DataCaricoOut = travelRow.DataCarico?.ToDateString();
                this.DataScaricoOut = travelRow.DataConsegna?.ToDateString();
                this.RowState = travelRow.State;
                this.TravelState = travel.State;
                this.IDRifEtichetta = travelRow.IDRifEtichetta?.ToString();
                this.QtaSup = new QtaSupporti(travelRow.Pallet, travelRow.PalletEUR, travelRow.Colli, travelRow.Bins, travelRow.Roll, travelRow.Peso);
                this.ArrDep = arrdep;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public Boolean ContainLabel(String idLabel)
        {
            // Matching uses string equality on IDLabel, so it is case-sensitive. It returns false
            // when Labels is null.
            return Labels != null && Labels.Any(l => l.IDLabel == idLabel);
        }

        /// <summary>
        /// Backing field for TimedSelected; it is also cleared from the delayed continuation.
        /// </summary>
        private Boolean _TimedSelected = false;
        public Boolean TimedSelected
        {
            get 
            {
                return _TimedSelected; 
            }
            set
            {
                // While the flag is true, every set is ignored, even a set to false. Only the
                // timer clears it. Setting true starts one 2000 ms window. Setting false while
                // already false still raises the notification and starts a timer.
                if (!_TimedSelected)
                {
                    _TimedSelected = value;
                    OnPropertyChanged("TimedSelected");
                    Task.Delay(2000).ContinueWith(t =>
                    {
                        _TimedSelected = false;
                        OnPropertyChanged("TimedSelected");
                    }
                    ).ConfigureAwait(false);
                }
            }
        }

    }



}

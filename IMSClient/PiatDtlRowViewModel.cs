/*
 * Holds one detail row for display, copied field by field from a `ManDocModel`. Label counts and
 * state raise change notifications. `GetViewRows` builds the rows in input order and fills the
 * counts from label states whose `IDRif` equals the row's label reference as a string. `LabelRif3`
 * shortens the label reference for display, `IsLocked` derives from `STATE`, and `Supporti` packs
 * the quantities.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IMSClient
{
    public class PiatDtlRowViewModel : BaseViewModel
    {
        public long IDDocumento { get; set; }
        public string Carico { get; set; }
        public string DestOut { get; set; }
        public string DestFinaleOut { get; set; }
        public string RagSocMandante { get; set; }

        public string CitOrigine { get; set; }
        public string CitDestinazione { get; set; }

        public int? DataPart { get; set; }
        public int? DataScarico { get; set; }

        /// <summary>
        /// The label counts stay 0 when the row has no label reference, when no labels are passed,
        /// or when no state matches.
        /// </summary>
        private int _TotDoneLabels;
        public int TotDoneLabels
        {
            get => _TotDoneLabels;
            set
            {
                _TotDoneLabels = value;
                OnPropertyChanged(nameof(TotDoneLabels));
            }
        }

        private int _TotLabels;
        public int TotLabels
        {
            get => _TotLabels;
            set
            {
                _TotLabels = value;
                OnPropertyChanged(nameof(TotLabels));
            }
        }
        public double? Pallet { get; set; }
        public double? PalletEUR { get; set; }
        public double? Bins { get; set; }
        public double? Colli { get; set; }
        public double? Roll { get; set; }
        public double? Peso { get; set; }
        public string IDEtichetta { get; set; }
        /// <summary>
        /// Returns the last three characters, e.g. "1234567" gives "567", while "12" stays "12" and
        /// a null or blank value gives null.
        /// </summary>
        public string LabelRif3
        {
            get
            {
                if (string.IsNullOrWhiteSpace(IDEtichetta)) return null;
                if (IDEtichetta.Length <= 3) return IDEtichetta;
                return IDEtichetta.Substring(IDEtichetta.Length - 3);
            }
        }


        private EN_MANDOC_STATE _STATE;
        public EN_MANDOC_STATE STATE
        {
            get => _STATE;
            set
            {
                _STATE = value;
                OnPropertyChanged(nameof(STATE));
            }
        }
        /// <summary>
        /// True only in the BLO state.
        /// </summary>
        public bool IsLocked => STATE == EN_MANDOC_STATE.BLO;

        /// <summary>
        /// Builds a new object on each read, mapping `Bins` to `StBins`.
        /// </summary>
        public QtaSupporti Supporti => new QtaSupporti() { Colli = this.Colli, PalletEUR = this.PalletEUR, Pallet = this.Pallet, Peso = this.Peso, Roll = this.Roll, StBins = this.Bins };

        public PiatDtlRowViewModel(ManDocModel docModel)
        {
            IDDocumento = docModel.IDDocumento;
            // Stored as a string, so every match against `LabelState.IDRif`, here and in the
            // presenter, is a string comparison.
            IDEtichetta = docModel.IDRifEtichetta?.ToString();
            RagSocMandante = docModel.RagSocMandante;
            CitDestinazione = docModel.CitDestinazioneFin;
            CitOrigine = docModel.CitOrigine;
            Colli = docModel.Colli;
            PalletEUR = docModel.PalletEUR;
            Pallet = docModel.Pallet;
            Peso = docModel.Peso;
            Roll = docModel.Roll;
            Bins = docModel.Bins;
            DestOut = docModel.DestinazioneOut;
            DestFinaleOut = docModel.DestinazioneFinOut;
            // Several fields map across different names: `Carico` takes `OrigineIniOut`,
            // `DataPart` takes `DataCarico`, and `DataScarico` takes `DataConsegna`.
            Carico = docModel.OrigineIniOut;
            DataPart = docModel.DataCarico;
            DataScarico = docModel.DataConsegna;
            STATE = docModel.State;
        }

        public static List<PiatDtlRowViewModel> GetViewRows(IEnumerable<ManDocModel> docs, List<DalraRel.LabelState> labels)
        {
            var list = new List<PiatDtlRowViewModel>();
            foreach (var doc in docs)
            {
                var r = new PiatDtlRowViewModel(doc);
                if (doc.IDRifEtichetta is not null && labels is not null)
                {
                    // For example, 4 states with a matching `IDRif`, one of them CON, give
                    // `TotLabels` 4 and `TotDoneLabels` 1.
                    var rowlabels = labels.Where(l => l.IDRif == doc.IDRifEtichetta.ToString());
                    if (rowlabels is not null && rowlabels.Count() > 0)
                    {
                        r.TotLabels = rowlabels.Count();
                        r.TotDoneLabels = rowlabels.Where(l => l.State == DalraRel.EN_LABEL_STATE.CON).Count();
                    }
                }
                list.Add(r);
            }
            return list;
        }
     }
}

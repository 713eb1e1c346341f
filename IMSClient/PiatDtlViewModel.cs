/*
 * Holds the detail screen's header: the mandante id, name and state copied from a
 * `ManDocHeadModel`, with change notification on name and state.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using DalraRel;

namespace IMSClient
{
    public class PiatDtlViewModel : BaseViewModel
    {
        public int IDMandante { get; set; }

        private string _RagioneSociale;
        public string RagioneSociale
        {
            get => _RagioneSociale;
            set
            {
                // The value passes through `ToStringTrim`, while a null value stays null without
                // the call.
                _RagioneSociale = value?.ToStringTrim();
                OnPropertyChanged(nameof(RagioneSociale));
            }
        }

        private EN_MAN_STATE _State;
        public EN_MAN_STATE State
        {
            get => _State;
            set
            {
                _State = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public PiatDtlViewModel(ManDocHeadModel docHead)
        {
            // The header values are copied once at construction, so later changes to `docHead` do
            // not reach this view model.
            this.IDMandante = docHead.IDMandante;
            this.RagioneSociale = docHead.RagioneSociale;
            this.State = docHead.State;
        }
    }
}

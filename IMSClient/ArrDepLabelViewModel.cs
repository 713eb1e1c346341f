/*
 * View models for label states grouped by deposit: an LSInfoViewModel holds a deposit id and name
 * with a list of LS2InfoViewModel entries. Each entry has an optional arrival and departure state,
 * and each state carries a label state plus a nullable integer date and time that are formatted as
 * strings on read.
 */
using System.Collections.Generic;

namespace IMSClient
{
    public class LSInfoViewModel : BaseViewModel
    {
        public string IDDeposito { get; set; }
        public string Deposito { get; set; }
        /// <summary>
        /// Starts as an empty list so entries can be added without a null check.
        /// </summary>
        public List<LS2InfoViewModel> LabelsList { get; set; } = new List<LS2InfoViewModel>();
        public LSInfoViewModel(string idDeposito, string deposito =null)
        {
            IDDeposito = idDeposito;
            Deposito = deposito;
        }
    }

    public class LS2InfoViewModel: BaseViewModel
    {
        public string IDLabel { get; set; }
        public LS3InfoViewModel ArrState { get; set; }
        public LS3InfoViewModel DepState { get; set; }

        /// <summary>
        /// Is false when there is no arrival state, and true only when that state is CON.
        /// </summary>
        public bool IsArrCon {
            get
            {
                if (ArrState == null)
                    return false;

                return (ArrState.LabelState == IMSCoreLib.EN_LABEL_STATE.CON);
            }
        }

        /// <summary>
        /// Mirrors IsArrCon for the departure state.
        /// </summary>
        public bool IsDepCon
        {
            get
            {
                if (DepState == null)
                    return false;

                return (DepState.LabelState == IMSCoreLib.EN_LABEL_STATE.CON);
            }
        }

        public LS2InfoViewModel(string idLabel)
        {
            IDLabel = idLabel;
        }

    }

    public class LS3InfoViewModel : BaseViewModel
    {
        public IMSCoreLib.EN_LABEL_STATE LabelState { get; set; }

        /// <summary>
        /// Stays null while StateDateInt is null, because of the null-conditional call; StateTime
        /// below behaves the same way.
        /// </summary>
        public string StateDate { get => StateDateInt?.ToDateString(); }
        public string StateTime { get => StateTimeInt?.ToTimeString(); }
        public int? StateDateInt { get; set; }
        public int? StateTimeInt { get; set; }

        public LS3InfoViewModel()
        {

        }
    }
}

/*
 * Data side of the partial ArrDepPresenter: ArrDep holds the currently loaded travel list, which
 * the action callbacks replace or set to null.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using System.Collections.ObjectModel;

namespace IMSClient
{
    public partial class ArrDepPresenter : IArrDepDataPresenter
    {
        public EN_DOC_TYPE DocType { get; set; }

        public ObservableCollection<TravelDocHeadModel> ArrDep { get; set; }
    }
}

/*
 * Fetches arrivals, departures or a travel found by label from the remote document service, and
 * reports each result to the presenter through a matching pair of success and error callbacks.
 * Each method first checks connectivity and reports a nointernet DataException without calling the
 * service. Results come back as an Outcome whose Event picks the branch, and a null element on
 * success is reported as an empty-list error. The label lookup makes two calls in order: the
 * labels manager resolves the label to a reference id, and that id then goes to the travel
 * service. Exceptions thrown inside the try become a generic DataException carrying the original
 * message.
 */
using IMSCoreLib.ModelsReq;
using System;
using Xamarin.Essentials;

namespace IMSClient
{
    public class ArrDepInteractor : IArrDepInteractor
    {
        /// <summary>
        /// Receives every result callback; it is set once in the constructor and never replaced.
        /// </summary>
        private IArrDepOutputActionPresenter _presenter;
        public ArrDepInteractor(IArrDepOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Being async void, the caller cannot await this method, so completion is only signalled
        /// through the presenter callbacks; data is passed to the service unchanged.
        /// </summary>
        public async void GetArrivals(int data, string idMag)
        {
            // The check sits before the try, so an offline device never reaches the service call
            // and still gets a callback that clears the busy state.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                Outcome<ArrivalsModelResponse, DataException> res =
                    await RemoteDataManager.Instance.DocDataService.GetArrivals(data);
                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        // A success with no element is turned into an empty-type error, which the
                        // presenter clears the list for without showing a message.
                        if (res.Element == null )
                        {
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.empty, "Lista vuota"));
                            return;
                        }
                        _presenter.ActionGetArrivalsEndedWithSuccess(res.Element.Arrivals);
                        break;
                    case OutcomeEvents.error:
                        // Canceled errors are not tracked but are still forwarded, so the
                        // presenter always gets a callback and can drop its busy indicator.
                        if (res.Error.Type != DataException.Types.canceled)
                            App.TrackError(res.Error);
                        _presenter.ActionGetArrivalsEndedWithError(res.Error);
                        break;
                    // Any other Event value is reported as success with a null list, which makes
                    // the presenter set ArrDep to null.
                    default:
                        _presenter.ActionGetArrivalsEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception e)
            {
                // Wraps only the message text, so the original exception's type and stack are not
                // passed on.
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }

        /// <summary>
        /// Same flow as GetArrivals, but for departures and the departures callbacks.
        /// </summary>
        public async void GetDepartures(int data, string idMag)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                Outcome<DeparturesModelResponse, DataException> res =
                    await RemoteDataManager.Instance.DocDataService.GetDepartures(data);
                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null )
                        {
                            _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.empty, "Lista vuota"));
                            return;
                        }
                        _presenter.ActionGetDeparturesEndedWithSuccess(res.Element.Departures);
                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                            App.TrackError(res.Error);
                        _presenter.ActionGetDeparturesEndedWithError(res.Error);
                        break;
                    default:
                        _presenter.ActionGetDeparturesEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception e)
            {
                _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }

        /// <summary>
        /// The scanned label is first resolved through the labels manager, and only the resulting
        /// reference id is sent to the travel service.
        /// </summary>
        public async void GetTravelByLabel(string label, IMSCoreLib.EN_ARRDEP arrdep)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetTravelByLabelEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                //chiamata a service labelsManager
                var resLab = await Managers.LabelsManager.Instance.GetLabelsInfo(label);
                // Any non-success from the label lookup stops here and forwards its error before
                // the travel service is contacted.
                if (resLab.Event != OutcomeEvents.success)
                {
                    _presenter.ActionGetTravelByLabelEndedWithError(resLab.Error);
                    return;
                }
                var idlabel = resLab.Element.IDLabelRif;


                Outcome<TravelLabelModelResponse, DataException> res =
                    await RemoteDataManager.Instance.DocDataService.GetTravelLabel(idlabel, arrdep);

                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null )
                        {
                            _presenter.ActionGetTravelByLabelEndedWithError(new DataException(DataException.Types.empty, "Lista vuota"));
                            return;
                        }
                        // Only the travel head is passed on; the presenter then checks it against
                        // the loaded list.
                        _presenter.ActionGetTravelByLabelEndedWithSuccess(res.Element.TravelHead);
                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                            App.TrackError(res.Error);
                        _presenter.ActionGetTravelByLabelEndedWithError(res.Error);
                        break;
                    default:
                        _presenter.ActionGetTravelByLabelEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception e)
            {
                _presenter.ActionGetTravelByLabelEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }
    }
}

/*
 * Loads the day's client arrivals and resolves a scanned label to its client. Each result goes
 * back to the presenter through a success or an error callback. Both methods first check for a
 * network, and with none they report a nointernet error without calling the service. Outcomes map
 * as follows: success with an element goes to the success callback, success without one becomes an
 * empty error, an error is forwarded, and any other outcome reports success with null.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;

using DalraRel;
using IMSCoreLib;
using IMSCoreLib.Models;
using IMSCoreLib.ModelsReq;

using IMSClient.Managers;

namespace IMSClient
{
    public class DirArrInteractor : IDirArrInteractor
    {
        IDirArrOutputActionPresenter _presenter;

        public DirArrInteractor(IDirArrOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// async void, so no caller awaits it. Results and caught exceptions come back only through
        /// the presenter callbacks.
        /// </summary>
        public async void GetArrivals(int data)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            { 
                var ret = await RemoteDataManager.Instance.DocDataService.GetClientsArrivals(data);

                switch (ret.Event)
                {
                    case OutcomeEvents.success:
                        if (ret.Element == null)
                        {
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.empty, "Dati errati!"));
                            break;
                        }

                        _presenter.ActionGetArrivalsEndedWithSuccess(ret.Element.Arrivals);

                        break;
                    case OutcomeEvents.error:
                        // Canceled requests still reach the presenter but are not tracked as
                        // errors.
                        if (ret.Error.Type != DataException.Types.canceled)
                            App.TrackError(ret.Error);

                        _presenter.ActionGetArrivalsEndedWithError(ret.Error);
                        break;
                    default:
                        // Any other outcome counts as success with no data, which leaves the
                        // presenter without a list.
                        _presenter.ActionGetArrivalsEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception e)
            {
                // Unexpected exceptions become a generic DataException that carries the
                // exception's message.
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }

        public async void GetMandanteByLabel(string label)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetMandanteByLabelEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                // Works in two steps: the label is first resolved to label info, and its
                // IDLabelRif is then used to look up the client.
                var labinfret = await LabelsManager.Instance.GetLabelsInfo(label);
                if (labinfret.Event != OutcomeEvents.success)
                {
                    // A failed label lookup is forwarded as it is, without a call to
                    // App.TrackError.
                    _presenter.ActionGetMandanteByLabelEndedWithError(labinfret.Error);
                    return;
                }
                var gid = labinfret.Element.IDLabelRif;

                var ret = await RemoteDataManager.Instance.DocDataService.GetMandanteLabel(gid);
                switch (ret.Event)
                {
                    case OutcomeEvents.success:
                        if (ret.Element == null)
                        {
                            _presenter.ActionGetMandanteByLabelEndedWithError(new DataException(DataException.Types.empty, "Lista vuota"));
                            break;
                        }

                        _presenter.ActionGetMandanteByLabelEndedWithSuccess(ret.Element.Mandante);

                        break;
                    case OutcomeEvents.error:
                        if (ret.Error.Type != DataException.Types.canceled)
                            App.TrackError(ret.Error);
                        _presenter.ActionGetMandanteByLabelEndedWithError(ret.Error);
                        break;
                    default:
                        _presenter.ActionGetMandanteByLabelEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception e)
            {
                _presenter.ActionGetMandanteByLabelEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }
    }
}

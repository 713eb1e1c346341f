/*
 * Sits between the travel view, the interactor and the router. Each Action entry method marks the
 * page busy, records OnlyDett and calls the interactor. The interactor calls back the Ended
 * methods, which clear the busy flag, update Travel and refresh the view. Travel is the shared
 * state: label and document confirmations read its rows and IDViaggio, and each completed
 * confirmation reloads it through ActionGetTravel. The constructor creates the router and the
 * interactor, passing this object as the interactor's presenter.
 */
namespace IMSClient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IMSClient.Helpers;
    using IMSCoreLib;
    using IMSCoreLib.Models;
    using IMSCoreLib.ModelsReq;
    using Xamarin.Forms;

    public class TravelPresenter : ITravelDataPresenter, ITravelInputActionPresenter, ITravelOutputActionPresenter
    {
        private ITravelView _view;
        private ITravelRouter _router;

        private TravelViewModel _viewModel;

        /// <summary>
        /// The load methods call it with ?., but the confirmation paths assume it is set.
        /// </summary>
        public ITravelInteractor Interactor;

        /// <summary>
        /// Set by each load request and read when its result arrives, to decide whether to open the
        /// first row's page at once.
        /// </summary>
        private bool OnlyDett;

        public TravelPresenter(ITravelView view)
        {
            _view = view;

            _router = new TravelRouter(_view);

            _viewModel = new TravelViewModel();

            Interactor = new TravelInteractor(this);
        }

        public void ActionGetTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = false;
            Interactor?.GetTravel(idViaggio, arrDep, SessionManager.IDDeposito);
        }

        public void ActionGetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = onlyDett;
            Interactor?.GetTravel(idDettViaggio, onlyDett, arrDep, SessionManager.IDDeposito);
        }

        public void ActionGetTravel(string label, bool onlyDett, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = onlyDett;
            Interactor?.GetTravel(label, onlyDett, arrDep, SessionManager.IDDeposito);
        }

        public async void ActionGetTravelEndedWithSuccess(TravelDocHeadModel travel, List<TravelDocModel> travelRows, List<DalraRel.LabelState> labels, EN_ARRDEP arrdep)
        {
            try {
                _view.CurrentPage.IsBusy = false;
                var trv = new TravelViewModel(travel, travelRows, arrdep);
                try {
                    // Label states are merged only when the local label server flag is on and the
                    // list is not empty; otherwise the rows stay as TravelViewModel built them.
                    if (SessionManager.LocalSrvEtiEnabled && labels != null && labels.Count > 0) {
                        foreach (var row in trv.Rows) {
                            if (row.Labels == null) {
                                row.Labels = new List<LabelStateModel>();
                            }
                            // Matched by reference id; the row id is a string already, so it is
                            // compared as it is.
                            var rlbls = labels.Where(l => l.IDRif == row.IDRifEtichetta);
                            if (rlbls != null && rlbls.Count() > 0) {
                                foreach (var rlbl in rlbls) {
                                    row.Labels.Add(new LabelStateModel()
                                    {
                                        IDLabel = rlbl.IDLabel,
                                        IDRif = rlbl.IDRif,
                                        State = rlbl.State.GetImsLblState()
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception e1) { App.TrackError(e1, nameof(ActionGetTravelEndedWithSuccess)); }

                // A failure while merging labels is only tracked, so the travel is still stored
                // and shown here.
                Travel = trv;
                _view.Refresh();
                if (OnlyDett) {
                    // An empty or null row list throws here, and the outer catch tracks the
                    // exception.
                    var trvRow = Travel?.Rows[0];
                    if (trvRow != null) {
                        await ActionGoToRowConfirmPage(trvRow);
                    }
                }
            }
            catch (Exception e) {
                App.TrackError(e, nameof(ActionGetTravelEndedWithSuccess));
            }
        }

        public void ActionGetTravelEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A canceled error shows nothing. The else branch runs only for a null exception, so
            // it always shows "Errore caricamento!". In every case Travel is cleared and the view
            // refreshed.
            if (exception != null) {
                if (exception.Type != DataException.Types.canceled) {
                    _router.ShowMessageError(exception.Message);
                }
            }
            else {
                _router.ShowMessageError(exception == null || string.IsNullOrWhiteSpace(exception.Message) ? "Errore caricamento!" : exception.Message);
            }

            Travel = null;
            _view.Refresh();
        }

        public async Task ActionGoToRowConfirmPage(TravelRowViewModel travelRow)
        {
            // The travel is reloaded only when the router reports that the popup closed normally;
            // it returns false when a popup is already open or on error.
            var goback = await _router.GoToRowOpePage(travelRow, Travel);
            if (goback) {
                // This overload resets OnlyDett to false, so the reload does not open the row page
                // again.
                ActionGetTravel(travelRow.IDViaggio, travelRow.ArrDep);
            }
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void ActionConfirmLabelAndDoc(string label, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            if (label == null) return;
            Interactor.ConfirmLabelAndDoc(label, Travel, arrDep);
        }

        public void ActionConfirmLabelAndDocEndedWithSuccess(EN_ARRDEP arrdep)
        {
            ActionGetTravel(Travel.IDViaggio, arrdep);
        }

        public void ActionConfirmLabel(string label, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            if (label == null) return;
            Interactor.ConfirmLabel(label, Travel, arrDep);
        }

        public void ActionConfirmLabelEndedWithSuccess(string idRifEtichetta, int tot, int totDone, List<LabelStateModel> labelStates, EN_ARRDEP arrDep, bool confirmedNow)
        {
            try {
                _view.CurrentPage.IsBusy = false;
                bool labelUpdate = false;
                var row = Travel.Rows.FirstOrDefault(r => r.IDRifEtichetta == idRifEtichetta);
                if (row != null) {
                    // True only when the server's done count is higher than the row's previous
                    // TotDoneLabels, for example 2 before and 3 now. No rise plays the low sound.
                    // A new confirmation that completes the row (tot 4, done 4) plays the full
                    // sound, and any other new confirmation plays the normal one.
                    labelUpdate = row.TotDoneLabels < totDone;
                    row.Labels = labelStates;
                    row.TimedSelected = true;
                }
                if (!labelUpdate) {
                    App.PlayLowSuccess();
                }
                else if (confirmedNow && tot == totDone) {
                    App.PlayFullSuccess();
                }
                else if (confirmedNow) {
                    App.PlaySuccess();
                }
                // When this scan completes all labels, the document is confirmed, and its callback
                // reloads the travel and refreshes the view; in every other case the view is
                // refreshed here.
                if (confirmedNow && tot == totDone) {
                    // Looks up the same row as above; it throws if no row matches, and the catch
                    // tracks it.
                    var tRow = Travel.Rows.FirstOrDefault(d => d.IDRifEtichetta == idRifEtichetta);
                    Interactor.ConfirmDoc(tRow.IDDocumento, arrDep);
                }
                else {
                    _view.Refresh();
                }
            }
            catch (Exception e) { App.TrackError(e, nameof(ActionConfirmLabelEndedWithSuccess)); }
        }

        public async void ActionConfirmLabelEndedWithError(DataException exception, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = false;
            // Type is read before the null-conditional below, so exception must not be null. A
            // canceled error shows no popup but reloads the travel.
            if (exception.Type != DataException.Types.canceled) {
                await App.PopUpErrMsg(exception?.Message);
            }
            else {
                ActionGetTravel(Travel.IDViaggio, arrDep);
            }
            _view.Refresh();
        }

        public void ActionConfirmDocEndedWithSuccess(EN_ARRDEP arrDep)
        {
            // Reloads the travel so the confirmed document's new state is shown.
            ActionGetTravel(Travel.IDViaggio, arrDep);
        }

        public async void ActionConfirmDocEndedWithError(DataException exception, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = false;
            if (exception.Type != DataException.Types.canceled) {
                await App.PopUpErrMsg(exception?.Message);
            }
            else {
                ActionGetTravel(Travel.IDViaggio, arrDep);
            }
            _view.Refresh();
        }

        #region Properties
        /// <summary>
        /// Set to null after a failed load; the confirmation callbacks read Travel.IDViaggio and
        /// Travel.Rows from it.
        /// </summary>
        public TravelViewModel Travel { get => _viewModel; set => _viewModel = value; }
        #endregion
    }
}

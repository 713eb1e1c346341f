/*
 * Presenter for the arrivals and departures screen. View actions start interactor calls, and the
 * interactor answers through the EndedWithSuccess and EndedWithError callbacks, which store the
 * list in ArrDep and refresh the view. Errors are shown as messages through the router. CurArrDep
 * remembers which list was last requested and is reused for label lookups and navigation. The
 * page's IsBusy flag shows pending work.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;

namespace IMSClient
{
    public partial class ArrDepPresenter : IArrDepDataPresenter, IArrDepInputActionPresenter, IArrDepOutputActionPresenter
    {
        private IArrDepView _view;
        private IArrDepRouter _router;
        private ArrDepViewModel _viewModel;

        public IArrDepInteractor Interactor;

        /// <summary>
        /// Counts outstanding arrivals requests so the busy flag clears only when all have
        /// answered; for example, two requests bring it to 2, the first answer drops it to 1 (still
        /// busy), and the second to 0 (not busy).
        /// </summary>
        private int busyCounter = 0;

        /// <summary>
        /// Set by each list request; a label lookup is only started when this is not NULL.
        /// </summary>
        private EN_ARRDEP CurArrDep;
        public ArrDepPresenter(IArrDepView view)
        {

            _view = view;
            _router = new ArrDepRouter(_view);
            _viewModel = new ArrDepViewModel();
            // The interactor is given this presenter as its output, so its results come back
            // through the callbacks below.
            Interactor = new ArrDepInteractor(this);
        }

        public void ActionGetArrivals(int data)
        {
            busyCounter++;
            CurArrDep = EN_ARRDEP.ARR;
            try
            {
                RemoteDataManager.Instance.DismissDocService();
                _view.CurrentPage.IsBusy = true;
                Interactor?.GetArrivals(data, SessionManager.IDDeposito);

            }
            catch (Exception e)
            {
                App.TrackError(e);
                // Undoes the increment above when starting the request throws.
                busyCounter--;
            }
        }
        public void ActionGetArrivalsEndedWithSuccess(List<TravelDocHeadModel> arrivals)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;

            if (arrivals != null)
            {
                // Replaces the whole collection with a new one built from the returned list.
                ArrDep = new ObservableCollection<TravelDocHeadModel>(arrivals);
            }
            else
            {
                ArrDep = null;
            }
            _view.Refresh();
        }

        public void ActionGetArrivalsEndedWithError(DataException exception)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;

            if (exception != null)
            {
                // Canceled and empty errors show no message, but the list is still cleared below.
                if (exception.Type != DataException.Types.canceled
                    && exception.Type != DataException.Types.empty)
                {
                    if (exception.Type == DataException.Types.nointernet)
                        _router.ShowMessageError("Errore di connessione");
                    else if (exception.Type != DataException.Types.empty)
                        _router.ShowMessageError("Errore nei dati");
                }
            }
            else
            {
                // A null exception still gets an arrivals-specific message.
                _router.ShowMessageError("Errore caricamento arrivi");
            }
            ArrDep = null;
            _view.Refresh();
        }

        /// <summary>
        /// Unlike arrivals, the departures path sets IsBusy directly and does not use busyCounter.
        /// </summary>
        public void ActionGetDepartures(int data)
        {
            CurArrDep = EN_ARRDEP.DEP;
            _view.CurrentPage.IsBusy = true;
            Interactor?.GetDepartures(data, SessionManager.IDDeposito);
        }

        public void ActionGetDeparturesEndedWithSuccess(List<TravelDocHeadModel> departures)
        {
            _view.CurrentPage.IsBusy = false;

            if (departures != null)
            {
                ArrDep = new ObservableCollection<TravelDocHeadModel>(departures);
            }
            else
            {
                ArrDep = null;
            }
            _view.Refresh();
        }

        public void ActionGetDeparturesEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;

            if (exception != null)
            {
                // Empty and canceled errors show no message here; nointernet and every other type
                // each get their own text.
                if (exception.Type != DataException.Types.canceled)
                {
                    if (exception.Type == DataException.Types.nointernet)
                        _router.ShowMessageError("Errore di connessione");
                    else if (exception.Type != DataException.Types.empty)
                        _router.ShowMessageError("Errore nei dati");
                }
            }
            else
            {
                _router.ShowMessageError("Errore caricamento partenze");
            }
            ArrDep = null;
            _view.Refresh();
        }

        public void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            _router.ActionGoToTravel(idViaggio, arrDep);
        }

        public void ActionGoToTravelPageByLabel(string label)
        {
            try
            {
                // A lookup needs a loaded, non-empty list and a known direction; otherwise the
                // user only sees a message.
                if (ArrDep != null && ArrDep.Count > 0 && CurArrDep != EN_ARRDEP.NULL)
                {
                    _view.CurrentPage.IsBusy = true;
                    Interactor.GetTravelByLabel(label, CurArrDep);
                }
                else
                {
                    _router.ShowMessageError("Nessun viaggio presente!");
                }

            }
            catch (Exception e)
            {
                _view.CurrentPage.IsBusy = false;
                App.TrackError(e);
            }
        }

        public void ActionGetTravelByLabelEndedWithSuccess(TravelDocHeadModel travelHead)
        {
            _view.CurrentPage.IsBusy = false;

            // If no list is loaded when the result arrives, nothing happens beyond clearing the
            // busy flag.
            if (ArrDep != null && ArrDep.Count > 0)
            {
                if (travelHead == null)
                {
                    _router.ShowMessageError("Nessun viaggio trovato!");
                    return;
                }
                // The travel is opened only if its IDViaggio is in the current list; otherwise the
                // message shows the travel's date, plate and driver, with "scarico" for arrivals
                // and "carico" for departures.
                if (ArrDep.Any(t => t.IDViaggio == travelHead.IDViaggio))
                {
                    ActionGoToTravel(travelHead.IDViaggio, CurArrDep);
                }
                else
                {
                    _router.ShowMessageError("Viaggio non valido! Data " + (CurArrDep == EN_ARRDEP.ARR ? "scarico" : "carico")
                        + " " + travelHead.DataCarico.ToDateString() + " TARGA: "
                        + travelHead.Targa + " AUT: " + travelHead.Autista);
                }

                //Scandire la lista e verificare se c'è l'IDVIaggio, poi caricarlo
            }
        }

        public void ActionGetTravelByLabelEndedWithError(DataException e)
        {
            _view.CurrentPage.IsBusy = false;
            // Shows the exception's Message; for errors built with only a type, this is the
            // default "Error type" text.
            _router.ShowMessageError(e.Message);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

    }
}

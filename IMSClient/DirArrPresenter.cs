/*
 * Runs the arrivals screen. It starts loads through DirArrInteractor and receives their results as
 * the interactor's output presenter. It stores the results in DirArr and asks the view to refresh,
 * and it sends navigation and error popups through DirArrRouter. A counter of loads in progress
 * drives the page's IsBusy flag. The date of the last request is kept so that a scanned label can
 * be checked against it before the detail page opens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using IMSClient;
using IMSCoreLib.Models;

namespace IMSClient
{
    public class DirArrPresenter : IDirArrDataPresenter, IDirArrInputActionPresenter, IDirArrOutputActionPresenter
    {
        IDirArrView _view;
        IDirArrRouter _router;
        DirArrViewModel _viewModel;
        public IDirArrInteractor Interactor;

        public DirArrPresenter(IDirArrView view)
        {
            _view = view;
            _router = new DirArrRouter(_view);
            _viewModel = new DirArrViewModel();
            Interactor = new DirArrInteractor(this);
        }

        public IMSCoreLib.EN_DOC_TYPE DocType { get; set; }

        
        int dataRif;
        /// <summary>
        /// Counts loads in progress: each ActionGetArrivals adds one and each completion callback
        /// removes one. With two overlapping loads the page stays busy until both have returned.
        /// </summary>
        int busyCounter = 0;
        public void ActionGetArrivals(int data)
        {
            busyCounter++;
            dataRif = data;
            try
            {
                RemoteDataManager.Instance.DismissDocService();
                _view.CurrentPage.IsBusy = true;
                Interactor?.GetArrivals(data);
            }
            catch (Exception e)
            {
                App.TrackError(e);
                busyCounter--;
                // Removes this request from the count when starting it throws.
                _view.CurrentPage.IsBusy = busyCounter > 0;
            }
        }
        public ObservableCollection<ManDocHeadModel> DirArr { get; set; }

        public void ActionGetArrivalsEndedWithSuccess(List<ManDocHeadModel> arrivals)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;

            if (arrivals != null)
                DirArr = new ObservableCollection<ManDocHeadModel>(arrivals);
            else
                DirArr = null;

            _view.Refresh();
        }

        public void ActionGetArrivalsEndedWithError(DataException exception)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;

            if (exception != null)
            {
                // Canceled and empty results clear the list without a message. Other errors show
                // their own message, and a null exception shows a fixed one.
                if (exception.Type != DataException.Types.canceled && exception.Type != DataException.Types.empty)
                    _router.ShowMessageError(exception.Message);
            }
            else
                _router.ShowMessageError("Errore caricamento arrivi");
            DirArr = null;
            _view.Refresh();
        }

        public void ActionGoToPiatDetail(int dateRif, int idMandante)
        {
            _router.GoToPiatDetaill(dateRif, idMandante);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

        public void ActionGoToPiatDetailByLabel(string label)
        {
            // A label is resolved only when arrivals are loaded and a date has been requested.
            if (DirArr != null && DirArr.Count > 0 && dataRif != 0)
            {
                _view.CurrentPage.IsBusy = true;
                Interactor.GetMandanteByLabel(label);
            }
            else
                _router.ShowMessageError("Nessun arrivo presente!");
        }

        public void ActionGetMandanteByLabelEndedWithSuccess(ManLoadModel mandante)
        {
            _view.CurrentPage.IsBusy = false;
            if (DirArr != null && DirArr.Count > 0 && mandante != null)
            {
                // Opens the detail page only when a loaded arrival has the same client and that
                // client's load date equals the requested date; otherwise the error shows the load
                // date. With no list or no client, the busy flag is simply cleared.
                if(DirArr.Any(t=>(t.IDMandante == mandante.IDMandante) && (mandante.DataCarico == dataRif)))
                    ActionGoToPiatDetail(dataRif, mandante.IDMandante);
                else
                    _router.ShowMessageError($"Arrivo non valido! Data carico {mandante.DataCarico.ToDateString()}");
            }
        }

        public void ActionGetMandanteByLabelEndedWithError(DataException e)
        {
            _view.CurrentPage.IsBusy = false;
            _router.ShowMessageError(e.Message);
        }
    }
}

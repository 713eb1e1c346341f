/*
 * Presenter for the home screen. It owns a HomeRouter for navigation and a HomeInteractor, and
 * passes itself to the interactor as the output side, so fetch results come back to the matching
 * Ended methods. Navigation requests are forwarded to the router. Successful printer and mag-list
 * results update SessionManager and PrintManager and then ask the view to refresh. Errors go to
 * App.TrackError, except an invalid print-server endpoint, which shows a message to the user.
 */
using System;
using System.Collections.Generic;


using IMSClient;

using Xamarin.Forms;

//usato per avere gli exception logic
using IMSCoreLib;


namespace IMSClient
{
    public class HomePresenter : IHomeDataPresenter, IHomeInputActionPresenter, IHomeOutputActionPresenter
    {
        IHomeView _view;
        IHomeRouter _router;
        IHomeInteractor Interactor;

        HomeViewModel _viewModel;

        public HomePresenter(IHomeView view)
        {
            _view = view;
            _router = new HomeRouter(_view);
            // Passing this before _viewModel is set causes no problem, because the interactor's
            // constructor only stores the reference.
            Interactor = new HomeInteractor(this);
            _viewModel = new HomeViewModel();

        }
        public async void Logout()
        {
            // Only the confirming answer leads to logout; cancelling leaves the user on the page.
            if (await _view.CurrentPage.DisplayAlert("Logout", "Sei sicuro di voler effettuare il logout?", "Sì", "Annulla"))
            {
                // The router's GoToLoginPage calls App.Logout.
                _router.GoToLoginPage();
            }
        }

        public void GoToLoginPage()
        {
            _router.GoToLoginPage();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

        public void GoToArrParPage()
        {
            _router.GoToArrParPage();
        }
        public void GoToDirArrPage()
        {
            _router.GoToDirArrPage();
        }
        public void ActionGetPrinter()
        {
            this.Interactor.GetPrinter();
        }

        public void ActionGetPrinterEndedWithSuccess(IMSCoreLib.ModelsReq.PrintersModelResponse printerInfo)
        {
            // A null response skips the session and printer updates, but the view is still
            // refreshed.
            if (printerInfo != null)
            {
                SessionManager.Instance.PrintAllColli = printerInfo.PrintAllColli;
                IMSClient.Managers.PrintManager.Instance.AddUpdPrinters(printerInfo.PrintersList);
                IMSClient.Managers.PrintManager.Instance.SetDeafaultPrinter(printerInfo.SelectedPrinterCode);
            }

            this._view.Refresh();
        }
        public void ActionGetPrinterEndedWithError(DataException e)
        {
            // A null exception also goes to TrackError. This can happen because the interactor
            // forwards response.Error, which may be null.
            if (e != null && e.Type == DataException.Types.invalidEndpoint)
            {
                _router.ShowErrorMessage("Indirizzo Print Server non valido!");
            }
            else
            {
                IMSClient.App.TrackError(e);
            }
        }

        public void ActionGetMagList()
        {
            this.Interactor.GetMagList();
        }

        public void ActionGetMagListEndedWithSuccess(List<string> magList)
        {
            // A null list leaves the session's existing list as it was.
            if (magList != null)
            {
                SessionManager.Instance.SetMagList(magList);
            }
            this._view.Refresh();
        }

        public void ActionGetMagListEndedWithError(DataException e)
        {
            IMSClient.App.TrackError(e);
        }
    }
}

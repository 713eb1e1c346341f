/*
 * Sits between the settings view, a SettingsRouter for navigation and a SettingsInteractor for the
 * actual work, and builds both of them in the constructor. Navigation actions are forwarded to the
 * router. Deletion and barcode-reset outcomes are shown in popups, and server-check results come
 * back from the interactor as text for the view's CheckServerEnded.
 */
using IMSCoreLib;
using System;

namespace IMSClient
{
    public class SettingsPresenter : ISettingsDataPresenter, ISettingsInputActionPresenter, ISettingsOutputActionPresenter
    {
        private ISettingsView _view;
        private ISettingsRouter _router;
        private ISettingsInteractor Interactor;

        public SettingsPresenter(ISettingsView view)
        {
            _view = view;
            _router = new SettingsRouter(_view);
            // The interactor receives this presenter as its output side, which is how the
            // ActionCheckServerEnded methods get called.
            Interactor = new SettingsInteractor(this);
        }

        public async void DeleteData()
        {
            this.Interactor.DeleteData();
            await App.PopUpOkMsg("Dati cancellati!");
            App.GoHome();
        }

        public async void ResetBarcode() {
            var result = await this.Interactor.ResetBarcode();
             // On failure the error text is appended to the message; a null error leaves only the
             // prefix.
             if (result.Event != OutcomeEvents.success)
                await App.PopUpErrMsg("Errore: " + result.Error?.ToString());
            else
                await App.PopUpOkMsg("Barcode riavviato");
        }

        public void GoBack()
        {
            this._router.GoBack();
        }

        public void ActionUpdateApp()
        {
            this._router.UpdateApp();
        }

        public void ActionOpenDownloadPage()
        {
            this._router.OpenDownloadPage();
        }

        public void ActionCheckServerStarted()
        {
			this.Interactor?.CheckServer(SessionManager.ServerIP, SessionManager.ServerPort);
		}

		public void ActionCheckServerEndedWithSuccess()
		{
            this._view.CheckServerEnded("OK");
		}

		public void ActionCheckServerEndedWithError(Exception e)
		{
            // Only the exception message reaches the view, while success shows OK.
            this._view.CheckServerEnded(e.Message);
		}

	}
}

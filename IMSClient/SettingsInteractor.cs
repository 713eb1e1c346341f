/*
 * Carries out the settings actions that touch session data, the barcode reader and the network.
 * Server-check results go back through the output presenter given to the constructor. ResetBarcode
 * returns its outcome to the caller, while CheckServer returns nothing and reports through the
 * presenter's success or error methods.
 */
using IMSCoreLib;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IMSClient
{
    public class SettingsInteractor : ISettingsInteractor
    {

        ISettingsOutputActionPresenter _presenter;

        public SettingsInteractor(ISettingsOutputActionPresenter presenter)
        {
            this._presenter = presenter;
        }

        public void DeleteData()
        {
            SessionManager.Instance.CleanSessionData();
        }


        public async Task<Outcome<bool, Exception>> ResetBarcode()
        {
            try
            {
                // A non-success outcome is tracked and still returned. An exception thrown by
                // Reset is turned into an error outcome, and that outcome is not tracked.
                Outcome<bool, Exception> ret = await BarcodeManager.Instance.Reset();
                if (ret.Event != OutcomeEvents.success) App.TrackError(ret.Error);
                return ret;
                
            }
            catch (Exception ex)
            {
                return new Outcome<bool, Exception>(ex);
            }

        }

		/// <summary>
		/// This method is async void, so callers cannot await it; results arrive only through the
		/// presenter callbacks, and exceptions are caught below.
		/// </summary>
		public async void CheckServer(string serverIP, int? serverPort)
		{
			try
			{
				IPAddress ip;
				IPAddress.TryParse(serverIP, out ip);
				// Text that does not parse as an IP address leaves ip null, which is reported as
				// not configured, as is a missing port.
				if (ip == null || serverPort == null)
				{
					this._presenter.ActionCheckServerEndedWithError(new Exception("Server non configurato!"));
					return;
				}
				int port = serverPort.Value;
				NetworkAccess access = Connectivity.NetworkAccess;
				// Only a known state of no network access stops the check; Unknown lets the socket
				// attempt go ahead.
				if (access != NetworkAccess.Unknown &&
					access == NetworkAccess.None)
				{
					this._presenter.ActionCheckServerEndedWithError(new Exception("Nessuna connessione disponibile!"));
					return;
				}
				Outcome<bool, Exception> result = await Networking.CheckSocketConnection(ip, port, 5000);

				switch (result.Event)
				{
					case OutcomeEvents.success:
						// A successful call whose element is false means the connection did not
						// open, and it is reported as an error.
						if (result.Element)
							this._presenter.ActionCheckServerEndedWithSuccess();
						else
							this._presenter.ActionCheckServerEndedWithError(new Exception("Impossibile connettersi"));
						break;
					case OutcomeEvents.error:
						this._presenter.ActionCheckServerEndedWithError(result.Error);
						break;
				}
			}
			catch (Exception ex)
			{
				App.TrackError(ex);
				// The presenter gets a generic message, while the real exception goes only to
				// error tracking.
				this._presenter.ActionCheckServerEndedWithError(new Exception("Errore!"));
			}

		}

	}
}

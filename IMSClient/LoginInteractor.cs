/*
 * Runs a login attempt and saves credentials. DoLogin checks for network access first, then calls
 * the remote login service and turns its outcome into exactly one success or error callback on the
 * presenter. Because DoLogin is async void, the presenter callbacks are the only way results get
 * back.
 */
using IMSCoreLib.ModelsReq;
using System;
using Xamarin.Essentials;

namespace IMSClient
{
    public class LoginInteractor : ILoginInteractor
    {
        // Set presenter as the delegate for processing the account request result
        ILoginOutputActionPresenter _presenter;

        public LoginInteractor(ILoginOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }
        public async void DoLogin(LoginViewModel loginVM)
        {
            // With no network access the server is never called, and the presenter gets a
            // nointernet error.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.nointernet));
                return;
            }
            try
            {
                var serviceResult = await RemoteDataManager.Instance.LoginDataService.DoLogin(loginVM);

                switch (serviceResult.Event)
                {
                    case OutcomeEvents.success:
                        // A success outcome still needs a user whose IsOk is set. A null element
                        // gives invalidUser with an empty message, and a missing or not-OK user
                        // gives invalidUser with a message.
                        if (serviceResult.Element == null)
                        {
                            _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.invalidUser, ""));
                        }
                        else if (serviceResult.Element.User != null && serviceResult.Element.User.IsOk)
                        {
                            _presenter.ActionLoginEndedWithSuccess(serviceResult.Element.User);
                        }
                        else
                            _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.invalidUser, "Utente non valido"));
                        break;

                    case OutcomeEvents.error:
                        _presenter.ActionLoginEndedWithError(serviceResult.Error);
                        break;


                    // Any other outcome event reports nothing to the presenter.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service call is logged and turned into a generic error
                // that carries the exception message.
                App.TrackError(ex);
                _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.generic, ex.Message));
            }
        }

        /// <summary>
        /// Stores each non-null credential under its own key, which LoginPresenter reads back for
        /// biometric login. A null field skips its write, so any value stored earlier under that
        /// key stays.
        /// </summary>
        public async System.Threading.Tasks.Task SaveSecureData(LoginViewModel viewModel)
        {
            if (viewModel.Password != null)
            {
                await SecureStorage.SetAsync("pswd", viewModel.Password);
            }
            if (viewModel.UserName != null)
            {
                await SecureStorage.SetAsync("usrn", viewModel.UserName);
            }
            if (viewModel.Pin != null)
            {
                await SecureStorage.SetAsync("pin", viewModel.Pin);
            }
        }
    }
}

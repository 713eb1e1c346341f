/*
 * Coordinates the login screen. It owns the credential view model, a router for alerts and
 * navigation, and an interactor that calls back into this presenter when a login ends. A login
 * runs as ActionLoginStarted, then the interactor's DoLogin, then one of the two ActionLoginEnded
 * methods. Those methods clear the busy flag and either save the session and go home, or show an
 * alert and re-enable login.
 */
using System;
using IMSCoreLib.Models;
using Xamarin.Essentials;

namespace IMSClient
{
    public class LoginPresenter : ILoginDataPresenter, ILoginInputActionPresenter, ILoginOutputActionPresenter
    {
        private ILoginView _view;
        private ILoginRouter _router;
        private LoginViewModel _viewModel;


        public ILoginInteractor Interactor;
        public LoginPresenter(ILoginView view)
        {
            this._view = view;
            _router = new LoginRouter(_view);
            _viewModel = new LoginViewModel();
            // The interactor gets this presenter as its output, which closes the
            // view-interactor-presenter loop.
            Interactor = new LoginInteractor(this);
        }

        /// <summary>
        /// Sets the busy flag before any await. For biometric login the stored credentials
        /// overwrite whatever was typed, and a key that was never saved gives null for that field.
        /// </summary>
        public async void ActionLoginStarted(bool biometric)
        {
            _view.CurrentPage.IsBusy = true;
            if (biometric)
            {
                _viewModel.Password = await SecureStorage.GetAsync("pswd");
                _viewModel.UserName = await SecureStorage.GetAsync("usrn");
                _viewModel.Pin = await SecureStorage.GetAsync("pin");
            }

            Interactor?.DoLogin(_viewModel);
        }
        public async void ActionLoginEndedWithSuccess(UserModel user)
        {
            try
            {
                // The saved session for the user id is loaded before the new user is saved. The
                // credentials are stored only after both steps succeed, and navigation to home
                // comes last.
                SessionManager.Instance.GetSavedSession(user.IdUser);
                _view.CurrentPage.IsBusy = false;
                SessionManager.Instance.SaveSession(user);
                await Interactor.SaveSecureData(_viewModel);
                _router.GoToHomePage();
            }
            catch (Exception ex)
            {
                _view.CurrentPage.IsBusy = false;
                App.TrackError(ex);
                await _router.LoginErrorMessage("Errore login");
                _view.EnableLogin();
            }
        }
        public void ActionLoginEndedWithError(LoginException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A canceled login shows no alert. The alert is not awaited, so login is enabled again
            // while the alert is still open.
            if (exception.Type != LoginException.Types.canceled)
                _router.LoginErrorMessage(exception);
            _view.EnableLogin();
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        #region Properties

        public string PinText
        {
            get => _viewModel.Pin;
            // An empty string is stored as null, so SaveSecureData skips the field instead of
            // writing an empty value.
            set => _viewModel.Pin = !string.IsNullOrEmpty(value) ? value : null;
        }

        public string LoginUserText
        {
            get => _viewModel.UserName;
            set => _viewModel.UserName = !string.IsNullOrEmpty(value) ? value : null;
        }

        public string LoginPasswordText
        {
            get => _viewModel.Password;
            set => _viewModel.Password = !string.IsNullOrEmpty(value) ? value : null;
        }

        #endregion
    }
}

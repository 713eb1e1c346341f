/*
 * Binds the login page to a `LoginPresenter` that acts as both its data presenter and its action
 * presenter. The user, password and PIN properties keep no text of their own; they read and write
 * the presenter's fields. Starting a login clears `LoginEnabled`, and the presenter sets it again
 * through `Refresh` or `EnableLogin`. Biometric login first fills the three fields from
 * SecureStorage, then starts the same presenter action with its flag set to true.
 */
using DalraRel;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace IMSClient
{
    public class LoginPageViewBinder : BaseViewModel, ILoginView
    {
        private LoginPage _currentPage;
        /// <summary>
        /// Holds the same object as `_presenter`, which the constructor assigns from one
        /// `LoginPresenter` instance.
        /// </summary>
        private ILoginDataPresenter _dataPresenter;
        private ILoginInputActionPresenter _presenter;

        public ICommand LoginCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public LoginPageViewBinder(LoginPage currentPage)
        {
            _currentPage = currentPage;
            // A single instance serves both interfaces, so text typed through the bound properties
            // is exactly what the login action later reads.
            LoginPresenter presenter = new LoginPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;
            LoginCommand = new Command(ExecuteLogin);
            BackCommand = new Command(GoBack);
            // Settings opens through Shell route navigation, without going through the presenter.
            SettingsCommand = new Command(async () =>await Shell.Current.GoToAsync("SettingsPage"));

            // This is async void and not awaited, so the constructor returns before the
            // SecureStorage reads finish.
            ExecuteLoadLastLoginData();
        }

        public LoginPage CurrentPage => _currentPage;

        private bool _LoginEnabled;
        public bool LoginEnabled
        {
            get => _LoginEnabled;
            set { _LoginEnabled = value; OnPropertyChanged(nameof(LoginEnabled)); }
        }

        public string Version
        {
            // Joins the app version and build string, e.g. version 2.1.0 and build 57 give
            // "2.1.0(57)".
            get => AppInfo.Version.ToString()+"("+AppInfo.BuildString+")";
        }
        public string ChargeLevel
        {
            get {
                try
                {
                    // `Battery.ChargeLevel` is a fraction from 0 to 1, and the int cast truncates,
                    // so 0.876 gives 87 and "87%". Any exception while reading it yields "?".
                    return ((int)(Battery.ChargeLevel * 100)).ToString() + "%";
                }
                catch 
                {
                    return "?";
                }
            }
        }

        public void Refresh()
        {
            LoginEnabled = true;
        }

        public string LoginUser
        {
            get => _dataPresenter.LoginUserText;
            set { _dataPresenter.LoginUserText = value; OnPropertyChanged(nameof(LoginUser)); }
        }

        public string LoginPassword
        {
            get => _dataPresenter.LoginPasswordText;
            set { _dataPresenter.LoginPasswordText = value; OnPropertyChanged(nameof(LoginPassword)); }
        }


        public string LoginPin
        {
            get => _dataPresenter.PinText;
            set { _dataPresenter.PinText = value; OnPropertyChanged(nameof(LoginPin)); }
        }

        /// <summary>
        /// The button stays disabled until the presenter re-enables it. The flag passed here is
        /// false, while `ExecuteBiometricLogin` passes true.
        /// </summary>
        public void ExecuteLogin()
        {
            this.LoginEnabled = false;
            _presenter.ActionLoginStarted(false);
        }

        public async void ExecuteBiometricLogin()
        {
            // The three reads run one after another. Each setter writes into the presenter and
            // raises its change notification, and the login starts only after all three are read.
            LoginPin = await SecureStorage.GetAsync("pin");
            LoginUser = await SecureStorage.GetAsync("usrn");
            LoginPassword = await SecureStorage.GetAsync("pswd");
           
            this.LoginEnabled = false;
            _presenter.ActionLoginStarted(true);
        }

        public void EnableLogin()
        {
            this.LoginEnabled = true;
            // Login is re-enabled first, and then focus returns to the page.
            CurrentPage.Focus();
        }

        public void GoBack()
        {
            _presenter.ActionGoBack();
        }

        /// <summary>
        /// Reads the same three SecureStorage keys that biometric login uses.
        /// </summary>
        public async void ExecuteLoadLastLoginData()
        {
            string lastUsr = await SecureStorage.GetAsync("usrn");
            string lastPass = await SecureStorage.GetAsync("pswd");
            string lastPin = await SecureStorage.GetAsync("pin");
        }
    }
}

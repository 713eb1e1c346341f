/*
 * Binds the settings page to session settings and device information, and hands user actions on to
 * a presenter. The constructor wraps three commands around its own methods and creates one
 * SettingsPresenter. That presenter serves as both the input-action presenter and the data
 * presenter, and it gets this binder as its view so it can call back into CheckServerEnded. Most
 * settable properties write straight through to SessionManager and then raise a change
 * notification. A change of server address or port is also pushed to the labels and print
 * managers. The read-only device properties are worked out again on every read.
 */
namespace IMSClient
{
    using System;
    using System.Windows.Input;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using DalraRel;

    public class SettingsPageViewBinder : BaseViewModel, ISettingsView
    {
        private SettingsPage _currentPage;
        private ISettingsDataPresenter _dataPresenter;
        private ISettingsInputActionPresenter _presenter;

        /// <summary>
        /// Status text shown under the server check; it is null until the first check starts.
        /// </summary>
        private string _CheckingServerState;
        public ICommand CheckServerCommand { get; private set; }

        public ICommand UpdateAppCommand { get; private set; }

        public ICommand OpenDownloadPageCommand { get; private set; }

        /// <summary>
        /// The button starts enabled; CheckServer turns it off and CheckServerEnded turns it back
        /// on.
        /// </summary>
        private string _CheckButtonText = "TEST";
        private bool _CheckButtonEnabled = true;

        public SettingsPageViewBinder(SettingsPage currentPage)
        {
            this._currentPage = currentPage;
            CheckServerCommand = new Command(CheckServer);
            UpdateAppCommand = new Command(UpdateApp);
            OpenDownloadPageCommand = new Command(OpenDownloadPage);

            // A single object sits behind both interfaces, so the actions and the data it exposes
            // share one presenter state.
            SettingsPresenter presenter = new SettingsPresenter(this);
            this._presenter = presenter;
            this._dataPresenter = presenter;
        }

        public SettingsPage CurrentPage { get => _currentPage; }

        public string CheckingServerState
        {
            get => _CheckingServerState;
            set
            {
                _CheckingServerState = value;
                OnPropertyChanged(nameof(CheckingServerState));
            }
        }

        public string CheckButtonText
        {
            get => _CheckButtonText; set
            {
                _CheckButtonText = value; OnPropertyChanged(nameof(CheckButtonText));
            }
        }

        public bool CheckButtonEnabled
        {
            get => _CheckButtonEnabled; set
            {
                _CheckButtonEnabled = value; OnPropertyChanged(nameof(CheckButtonEnabled));
            }
        }

        public bool LocalSrvEtiEnabled
        {
            get => SessionManager.LocalSrvEtiEnabled; set
            {
                SessionManager.LocalSrvEtiEnabled = value;
                OnPropertyChanged(nameof(LocalSrvEtiEnabled));
            }
        }

        public bool IthingsSystemEnabled
        {
            get => SessionManager.ObterenSystemEnabled; set
            {
                SessionManager.ObterenSystemEnabled = value;
                // Runs on every set, even when the value is unchanged, and only after the new flag
                // has been stored in SessionManager.
                RemoteDataManager.NewInstance();
                OnPropertyChanged(nameof(IthingsSystemEnabled));
            }
        }

        public string DeviceId => SessionManager.DeviceID;

        public string AppVer => AppInfo.Version.ToString();

        public string AppBuild => AppInfo.BuildString;

        public string Model => DeviceInfo.Model;

        public string Manufacturer => DeviceInfo.Manufacturer;

        public string SysVersion => DeviceInfo.Version.ToString();

        /// <summary>
        /// Asks the platform network service on each read; the result is null when the service
        /// returns no address.
        /// </summary>
        public string DeviceIP => DependencyService.Get<INetworkService>().GetIPAddress()?.ToString();

        /// <summary>
        /// Null when no default printer is set.
        /// </summary>
        public string PrinterCode => Managers.PrintManager.Instance.DefaultPrinter?.Code;

        public string ServerIp
        {
            get => SessionManager.ServerIP;
            set
            {
                // The value is always stored, even when it is blank or fails IsValidIP. The
                // managers are only told when it is non-null, differs from the stored address, is
                // not blank and passes IsValidIP. A null value never counts as a change.
                var modified = value != null && SessionManager.ServerIP != value;
                SessionManager.ServerIP = value;
                if (modified && !string.IsNullOrWhiteSpace(value) && value.IsValidIP()) {
                    Managers.LabelsManager.Instance.UpdateServerAddress();
                    Managers.PrintManager.Instance.UpdateServerAddress();
                }
                OnPropertyChanged(nameof(ServerIp));
            }
        }

        public string ServerPort
        {
            get => SessionManager.ServerPort.ToString(); set
            {
                // The change test compares the stored port with the nullable ToIntN(true) result,
                // but the port is stored through ToInt(true). Unlike ServerIp, a changed port
                // reaches the managers without any validity check.
                var curPort = value.ToIntN(true);
                var modified = value != null && SessionManager.ServerPort != curPort;
                SessionManager.ServerPort = value.ToInt(true);
                if (modified) {
                    Managers.LabelsManager.Instance.UpdateServerAddress();
                    Managers.PrintManager.Instance.UpdateServerAddress();
                }
                OnPropertyChanged(nameof(ServerPort));
            }
        }

        public void GoBack()
        {
            _presenter.GoBack();
        }

        public void DeleteData()
        {
            _presenter.DeleteData();
        }

        public void ResetBarcode()
        {
            _presenter.ResetBarcode();
        }

        public void CheckServer()
        {
            // The button is disabled and the text set before the presenter starts, so repeated
            // taps are blocked until CheckServerEnded runs.
            CheckButtonEnabled = false;
            CheckingServerState = "checking...";
            _presenter.ActionCheckServerStarted();
        }

        public void UpdateApp()
        {
            _presenter.ActionUpdateApp();
        }

        public void OpenDownloadPage()
        {
            _presenter.ActionOpenDownloadPage();
        }

        public void CheckServerEnded(string msg)
        {
            CheckButtonEnabled = true;
            CheckingServerState = msg;
            // The callback returns false, so it runs once and clears the message 5 seconds after
            // each check ends.
            Device.StartTimer(TimeSpan.FromSeconds(5), delegate
            {
                CheckingServerState = "";
                return false;
            });
        }
    }
}

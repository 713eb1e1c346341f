/*
 * Code-behind for the settings screen, which binds the page to a SettingsPageViewBinder that holds
 * the editable values and performs the actions. The page itself supplies the top-bar text, the
 * navigation commands and a flag for whether a default printer is set. On appearing, it takes over
 * scanner input, listens for printer-set messages and fills in a missing server address and port.
 * On disappearing, it undoes both hooks.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;
using System.Net;
using Honeywell.AIDC.CrossPlatform;

namespace IMSClient
{
    public partial class SettingsPage : ContentBasePage
    {
        private SettingsPageViewBinder _viewBinder;

        public SettingsPage()
            :base(EN_PAGE.SETTINGS)
        {
            InitializeComponent();

            // The binder receives this page and becomes the binding context, so XAML bindings
            // resolve against the binder's properties.
            _viewBinder = new SettingsPageViewBinder(this);
            BindingContext = _viewBinder;

            Title = "Impostazioni";

            this.SetUseSafeArea(true);
        }


        public string TopBarTitle { get { return "IMPOSTAZIONI"; } }
        public string TopBarSubTitle { get { return SessionManager.Instance.UserData?.Username; } }


        public ICommand BackCommand { get { return new Command(() => { _viewBinder.GoBack(); }); } }
        public ICommand GoHomeCommand { get { return new Command(() => { App.GoHome(); }); } }

        /// <summary>
        /// True once PrintManager has a default printer. The UI rereads it only when
        /// OnPropertyChanged is raised for it.
        /// </summary>
        public bool PrinterSet { get { return Managers.PrintManager.Instance.DefaultPrinter != null; } }

        private void DeleteDataButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.DeleteData();
        }
        private void ResetBarcodeButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.ResetBarcode();
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Each SETPRINTER message refreshes PrinterSet. OnDisappearing removes the
            // subscription.
            MessagingCenter.Subscribe<DalraRel.PrintersModelResponse>(this, BarcodeReaders.EN_BC_EVENTS.SETPRINTER.ToString(),
                (sender) =>
                {
                    OnPropertyChanged(nameof(PrinterSet));
                });
            OnPropertyChanged(nameof(PrinterSet));

            // While the page is shown, scans go to this page's handler instead of messaging.
            // OnDisappearing reverses both steps, so the handler is not attached twice.
            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;


            if (string.IsNullOrWhiteSpace(_viewBinder.ServerIp))
            {
                IPAddress ipa = await Networking.GetNetworkIP();
                if (ipa != null && ipa.ToString().Length > 0)
                {
                    var _ipb = ipa.ToString().Split('.');
                    _viewBinder.ServerIp = _ipb[0] + "." + _ipb[1] + "." + _ipb[2] + ".xxx";
                }
            }
            if (string.IsNullOrWhiteSpace(_viewBinder.ServerPort))
            {
                // Used only when no port is stored.
                _viewBinder.ServerPort = "15000";
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;


            MessagingCenter.Unsubscribe<DalraRel.PrintersModelResponse>(this, BarcodeReaders.EN_BC_EVENTS.SETPRINTER.ToString());
        }
        /// <summary>
        /// Puts each scan's data into bcEntry. The prefix flag and untyped value are ignored.
        /// </summary>
        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            bcEntry.Text = data;
        }


        private void ObterenSystem_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }

        private void UseSrvEti_Tapped(object sender, EventArgs e)
        {
            _viewBinder.LocalSrvEtiEnabled = !_viewBinder.LocalSrvEtiEnabled;
        }
    }
}

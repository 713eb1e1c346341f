/*
 * Home screen code-behind that binds its XAML to a HomePageViewBinder and exposes header values
 * and commands read from the session and print managers. Each time the page appears it hooks the
 * barcode event, reopens the reader if needed, and listens for printer-set messages. It then
 * refreshes bindings and asks the binder to reload printer and list data. OnDisappearing undoes
 * those subscriptions, so the two overrides must stay paired.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using Xamarin.Essentials;
using Honeywell.AIDC.CrossPlatform;
using IMSClient.Managers;
using IMSClient.BarcodeReaders;
using Rg.Plugins.Popup.Services;
using DalraRel;
using IMSCoreLib;
using Microsoft.AppCenter.Crashes;





namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentBasePage
    {
        /// <summary>
        /// Serves as BindingContext and handles logout, navigation and data reloads.
        /// </summary>
        HomePageViewBinder _viewBinder;
        private static bool Shown;
        public HomePage() : base(EN_PAGE.HOME)
        {
            InitializeComponent();
            _viewBinder = new HomePageViewBinder(this);
            BindingContext = _viewBinder;
            this.SetUseSafeArea(true);
        }
        public ICommand LogoutCommand => new Command(() =>
        {
            _viewBinder.Logout();
        });

        public ICommand StopLoadingCommand => new Command(() =>
        {
            RemoteDataManager.Instance.DismissAll();
        });
        public bool IsLogoutVisible
        {
            get
            {
                return SessionManager.Instance.IsUserLogged;
            }
        }

        /// <summary>
        /// With Username "op" and IdUser 7 this yields "op [7]"; with no UserData both parts are
        /// null and it yields " []".
        /// </summary>
        public string TopBarTitle => SessionManager.Instance.UserData?.Username + " [" + SessionManager.Instance.UserData?.IdUser + "]";

        public string TopBarSubTitle => "";

        public bool PrinterSet
        {
            get
            {
                // True only once a default printer has been chosen.
                return PrintManager.Instance.DefaultPrinter != null;
            }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                Shown = true;
                BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;
                Title = "RENVEVIA - " + SessionManager.Instance.Username;

                // Awaited so the reader is reset before the printer subscription and the binder
                // refreshes run.
                if (!BarcodeManager.Instance.IsReaderOpened)
                {
                    await BarcodeManager.Instance.Reset();
                }
                // When a printer is set elsewhere, this re-raises PrinterSet and reloads the
                // binder.
                Xamarin.Forms.MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
                {

                    OnPropertyChanged("PrinterSet");
                    _viewBinder.Refresh();
                });
                // These getters read singletons and store nothing, so bindings only update when
                // notified here.
                OnPropertyChanged("TopBarTitle");
                OnPropertyChanged("TopBarSubTitle");
                OnPropertyChanged("IsLogoutVisible");
                OnPropertyChanged("PrinterSet");
                _viewBinder.Refresh();
                _viewBinder.GetPrinter();
                _viewBinder.CheckMagList();

            }
            catch(Exception e)
            {
                // Because the method is async void, errors are reported here and not rethrown.
                App.TrackError(e);
            }



        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Shown = false;
            // Detaching stops a hidden page from receiving scans and prevents duplicate handlers
            // on the next appearance.
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            Xamarin.Forms.MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }
        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
        }

     

        void Handle_ButtonLogin_Clicked(object sender, System.EventArgs e)
        {
            _viewBinder.Logout();
        }
        void Handle_ButtonClean_Clicked(object sender, System.EventArgs e)
        {
            // Despite its name, this button opens the settings page.
            _viewBinder.GoToSettingsPage();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = (sender as Frame);
            // Fades to 0.3 opacity and back over 100 ms as tap feedback.
            await frame.FadeTo(0.3);
            await frame.FadeTo(1, 100);
        }
        async void BCEntry_Completed(object sender, EventArgs e)
        {
        }
        async void BtnPrint_Clicked(object sender, System.EventArgs e)
        {

            await PrintManager.Instance.PrintBarcode("TEXT");
        }
        async void BtnAddLabels_Clicked(object sender, EventArgs e)
        {
          var labels =   LabelsManager.Instance;
        }

    }
}

/*
 * Code-behind for a page listing platform arrival detail rows: shell query parameters fill
 * IDMandante and DateRif, and setting IDMandante before the first appearance starts the load
 * through PiatDtlPageViewBinder, which is also the BindingContext. While the page is visible it
 * listens for barcode scans and printer changes, subscribing in OnAppearing and unsubscribing in
 * OnDisappearing. Scans, row taps and filter actions are all passed on to the view binder.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IMSCoreLib;

using DalraRel;
using IMSClient.Managers;
using Honeywell.AIDC.CrossPlatform;
using Newtonsoft.Json;
using IMSClient.BarcodeReaders;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(DateRif), nameof(DateRif))]
    [QueryProperty(nameof(IDMandante), nameof(IDMandante))]
    public partial class PiatDtlPage : ContentBasePage
    {
        public const string PiatDtlPageRoute = nameof(PiatDtlPage);

        private PiatDtlPageViewBinder _viewBinder;
        /// <summary>
        /// Set true at the end of the first OnAppearing. From then on, setting IDMandante no longer
        /// reloads and the reader reset check is skipped.
        /// </summary>
        private bool PageInitilized = false;

        private string _IDMandante;
        public string IDMandante
        {
            get => _IDMandante;
            set
            {
                // A null value is stored as "0" before unescaping, so the getter never returns
                // null. "a%20b" becomes "a b".
                _IDMandante = Uri.UnescapeDataString(value ?? "0");
                if (!PageInitilized)
                {
                    _viewBinder.ExecuteLoadPiatDtl();
                }
                OnPropertyChanged(nameof(IDMandante));
            }
        }

        private string _DateRif;
        public string DateRif
        {
            get => _DateRif;
            set
            {
                _DateRif = Uri.UnescapeDataString(value ?? "0");
                OnPropertyChanged(nameof(DateRif));
            }
        }

        public ICommand StopLoadingCommand
        {
            // A new Command is created on every read of the property.
            get { return new Command(() => 
            { 
                
                RemoteDataManager.Instance.DismissAll();
            }); }            
        }

        public PiatDtlPage():base(EN_PAGE.PIATDTL)
        {
            InitializeComponent();

            _viewBinder = new PiatDtlPageViewBinder(this);
            BindingContext = _viewBinder;

            TopBarTitle = "Dettaglio Arrivi Piattaforma";

            this.SetUseSafeArea(true);

            // Hiding the filter frame from the toolbar calls ApplyFilter(false), while the two
            // filter buttons pass true.
            cmdToolbarItem.Command = new Command(() =>
            {
                MenuFilterFrame.IsVisible = !MenuFilterFrame.IsVisible;
                if (!MenuFilterFrame.IsVisible)
                {
                    _viewBinder.ApplyFilter(false);
                }
            });

            MenuFilterStateButton.Clicked += MenuFilterStateButton_Clicked;
            MenuFilterClearButton.Clicked += MenuFilterClearButton_Clicked;
        }

        private void MenuFilterClearButton_Clicked(object sender, EventArgs e)
        {
            MenuFilterFrame.IsVisible = false;
            // The filter is cleared first, so the ApplyFilter call that follows works on the
            // emptied filter.
            _viewBinder.ClearFilter();
            _viewBinder.ApplyFilter(true);
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
            MenuFilterFrame.IsVisible = false;
            _viewBinder.ApplyFilter(true);
        }
        public ICommand BackCommand
        {
            get
            {
                return new Command(() =>
                {
                    _viewBinder.GoBack();
                });
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(() =>
                {
                    App.GoHome();
                });
            }
        }

        public string TopBarTitle { get; set; }

        public string TopBarSubTitle => " Elenco Documenti ";

        public string PageTitle => "ELENCO DOCUMENTI";

        public bool PrinterSet => PrintManager.Instance.DefaultPrinter != null;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Messaging is turned off while this page handles scans itself through EvDataReceived.
            // OnDisappearing turns it back on.
            BarcodeManager.Instance.MessagingEnabled = false;
            // The handler is added on every appearance. It stays balanced only because
            // OnDisappearing removes it, and without that removal each scan would reach the
            // handler more than once.
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            if (!PageInitilized)
            {
                // The reader is reset only on the first appearance, and only if it is not already
                // open.
                if (!BarcodeManager.Instance.IsReaderOpened)
                    await BarcodeManager.Instance.Reset();
            }

            // Subscribed on every appearance, as OnDisappearing always unsubscribes.
            MessagingCenter.Subscribe<PrintersModelResponse>
            (this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });

            // Refreshes the printer binding at once, since the default printer may have changed
            // while the page was hidden.
            OnPropertyChanged(nameof(PrinterSet));

            PageInitilized = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }

        public void ScrollTo(int idx)
        {
            // Brings the item at index idx to the top of the list.
            PiatRowsCV.ScrollTo(idx, position: ScrollToPosition.Start);
        }

        public bool GoHomeButtonVisible => true;

        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            try
            {
                // Only non-blank scans that are not type-prefixed are confirmed. Prefixed scans
                // are ignored.
                if (!string.IsNullOrWhiteSpace(data) && !isTypePrefixed)
                {                   
                        _viewBinder.ExecuteConfirmLabelAndDoc(data);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failed confirmation does not escape
                // into the barcode event raiser.
                App.TrackError(ex);
            }
        }

        private void Doc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
            {
                var row = (PiatDtlRowViewModel)e.CurrentSelection[0];
                ((CollectionView)sender).SelectedItem = null;
                _viewBinder.ExecuteGoToRowConfirmPage(row);
            }
        }
    }
}

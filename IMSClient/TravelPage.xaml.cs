/*
 * Shows one travel document, loads it from Shell query parameters or from direct calls, and
 * confirms scanned labels against that travel. Shell sets the query properties after construction,
 * so the view binder created in the constructor already exists when the StrArrDep setter starts
 * the load. That load uses whichever identifier is already set when ArrDep arrives. While the page
 * is visible it takes barcode scans through an event instead of messaging and tracks printer
 * changes. OnDisappearing undoes both.
 */
using IMSClient.BarcodeReaders;
using IMSClient.Managers;
using IMSCoreLib;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [QueryProperty(nameof(IDViaggio), nameof(IDViaggio))]
    [QueryProperty(nameof(IDDettViaggio), nameof(IDDettViaggio))]
    [QueryProperty(nameof(Label), nameof(Label))]
    [QueryProperty(nameof(StrArrDep), "ArrDep")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentBasePage
    {                
        TravelPageViewBinder _viewBinder;
        private bool PageInitilized;
        private string _idViaggio = "";
        private string _IDDettViaggio = "";
        private string _Label = "";
        private string _StrArrDep;
        public string IDViaggio
        {
            get
            {
                return _idViaggio;
            }
            set
            {
                // Percent-encoding is decoded and null becomes an empty string. For example,
                // "12%2F3" is stored as "12/3".
                _idViaggio = Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged(nameof(IDViaggio));
            }
        }
        public string IDDettViaggio
        {
            get
            {
                return _IDDettViaggio;
            }
            set
            {
                _IDDettViaggio = Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged(nameof(IDDettViaggio));
            }
        }

        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                _Label = Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged(nameof(Label));
            }
        }

        public string StrArrDep
        {
            get
            {
                return _StrArrDep;
            }
            set
            {
                _StrArrDep = Uri.UnescapeDataString(value ?? "");
                // PageInitilized becomes true in OnAppearing, so only values arriving before the
                // first appearance trigger a load. Later values are stored without reloading.
                if (!PageInitilized)
                {
                    // The order of preference is IDViaggio, then IDDettViaggio, then Label. If all
                    // three are blank, nothing loads. A parameter that Shell applies after ArrDep
                    // is still blank at this point.
                    if (!string.IsNullOrWhiteSpace(IDViaggio))
                    {
                        // ArrDep reads _StrArrDep, which was assigned just above, so the new
                        // direction is what gets passed.
                        _viewBinder.ExecuteLoadTravel(IDViaggio.ToLong(true), ArrDep);
                    }
                    else if (!string.IsNullOrWhiteSpace(IDDettViaggio))
                    {
                        _viewBinder.ExecuteLoadTravel(IDDettViaggio.ToLong(true), ArrDep);
                    }
                    else if (!string.IsNullOrWhiteSpace(Label))
                    {
                        // The label path always passes true as the open-detail flag, matching
                        // LoadByDett called with openDett set to true.
                        _viewBinder.ExecuteLoadTravel(Label, true, ArrDep);
                    }
                }
                OnPropertyChanged(nameof(StrArrDep));
            }
        }

        /// <summary>
        /// A missing or unparsable ArrDep falls back to ARR.
        /// </summary>
        public EN_ARRDEP ArrDep => StrArrDep?.ToEnum(EN_ARRDEP.ARR) ?? EN_ARRDEP.ARR;
        public TravelPage() : base(EN_PAGE.TRAVEL)
        {                           
            InitializeComponent();
            // The parameterless constructor starts the binder with id 0L. The real travel comes
            // later through the query properties or Load.
            _viewBinder = new TravelPageViewBinder(this, 0L);
            BindingContext = _viewBinder;
            this.SetUseSafeArea(true);
        }
        public TravelPage(int idViaggio) : base(EN_PAGE.TRAVEL)
        {                     
            InitializeComponent();
            // The int id is widened to long for the binder.
            _viewBinder = new TravelPageViewBinder(this,idViaggio);
            BindingContext = _viewBinder;
            this.SetUseSafeArea(true);

        }



        public void Load(long idViaggio, EN_ARRDEP arrdep)
        {     
            _viewBinder.ExecuteLoadTravel(idViaggio,arrdep);       
        }
        /// <summary>
        /// The argument order differs from the binder call: openDett is passed before arrdep.
        /// </summary>
        public void LoadByDett(string label, EN_ARRDEP arrdep, bool openDett)
        {
            _viewBinder.ExecuteLoadTravel(label, openDett, arrdep);
        }

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public ICommand BackCommand => new Command(_viewBinder.GoBack);
        public ICommand GoHomeCommand => new Command(App.GoHome);
        public ICommand TopBarTappedCommand => new Command(async () =>
        {
            // Tapping the top bar does nothing until a travel is loaded.
            if (_viewBinder.Travel != null)
            {
                await DisplayAlert("", "NON IMPLEMENTATO!", "OK");
            }
        });

        public ICommand StopLoadingCommand => new Command(RemoteDataManager.Instance.DismissAll);
        public string TopBarTitle { get; set; }
        public string TopBarSubTitle { get => " Dettaglio "; }
        public string TopBarBackground { get; set; }
        public string PageTitle => "DETTAGLIO DOCUMENTO";
        public bool PrinterSet => PrintManager.Instance.DefaultPrinter != null;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Scans reach this page through EvDataReceived while messaging is off. OnDisappearing
            // turns messaging back on.
            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;
            // The reader is reset only when it is not already open.
            if (!BarcodeManager.Instance.IsReaderOpened)
            await BarcodeManager.Instance.Reset();
            // The SETPRINTER subscription is made on every appearance, as OnDisappearing always
            // removes it.
            MessagingCenter.Subscribe<DalraRel.PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });
            // The printer may have changed while the page was hidden, so PrinterSet is refreshed
            // now as well as on each SETPRINTER message.
            OnPropertyChanged(nameof(PrinterSet));
            PageInitilized = true;
        }
        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            try
            {
                // Blank scans and type-prefixed scans are ignored silently.
                if (string.IsNullOrWhiteSpace(data) == false && isTypePrefixed == false)
                {
                    // A scan is rejected with the error sound when no labels are loaded or the
                    // label does not belong to this travel.
                    if (_viewBinder.AllTravelLabels == null || _viewBinder.AllTravelLabels.Contains(data) == false)
                    {
                        App.PlayError();
                        return;
                    }
                    _viewBinder.ExecuteConfirmLabelAndDoc(data);
                }
            }
            catch (Exception ex)
            {
                // Errors are tracked here instead of propagating into the barcode manager's event
                // raise.
                App.TrackError(ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BarcodeManager.Instance.MessagingEnabled = true;
            // The handler is added on every appearance, so removing it here keeps it from firing
            // twice later.
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            MessagingCenter.Unsubscribe<DalraRel.PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }
        private void MovListView_ItemSelected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem afterwards raises this handler again with an empty
                // selection, which this check skips. Clearing also lets the same row be chosen
                // again.
                if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
                {
                    // Only the first selected item is used. A non-TravelRowViewModel item makes
                    // the cast throw, and the catch below handles it.
                    var row = (TravelRowViewModel)e.CurrentSelection[0];
                    _viewBinder.ExecuteGoToRowConfirmPage(row);
                }
                ((SelectableItemsView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

       
    }
}

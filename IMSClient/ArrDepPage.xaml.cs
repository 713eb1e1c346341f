/*
 * A Xamarin.Forms page that lists travel documents, with a view binder as its binding context.
 * Every list action is handed to that binder: filtering, reloading, and opening a travel by ID or
 * by barcode label. While the page is visible it listens to BarcodeManager. A scan without a type
 * prefix opens the matching travel page, and the subscription is removed when the page disappears.
 */
using System;
using System.Collections.Generic;
using IMSCoreLib.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;


namespace IMSClient
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArrDepPage : ContentBasePage
    {
        private ArrDepPageViewBinder _viewBinder = null;
        /// <summary>
        /// Stays false until the first OnAppearing completes. It separates the first display, which
        /// may reset the reader, from later returns, which reload the list.
        /// </summary>
        private bool PageInitilized;

        public ArrDepPage() : base(EN_PAGE.ARRDEP)
        {
            InitializeComponent();
            _viewBinder = new ArrDepPageViewBinder(this);

            BindingContext = _viewBinder;

            this.TopBarTitle = "DOCUMENTI";
            this.SetUseSafeArea(true);

            // Closing the frame from the toolbar applies the filter with false, while the buttons,
            // the entry and the search bar pass true.
            this.cmdToolbarItem.Command = new Command(() =>
            {
                this.MenuFilterFrame.IsVisible = !this.MenuFilterFrame.IsVisible;
                if (!this.MenuFilterFrame.IsVisible)
                {
                    _viewBinder.ApplyFilter(false);
                }
            });

            MenuFilterStateButton.Clicked += MenuFilterStateButton_Clicked;
            MenuFilterClearButton.Clicked += MenuFilterClearButton_Clicked;

        }

        /// <summary>
        /// The filter is cleared before it is reapplied, so the list is rebuilt from the reset
        /// criteria.
        /// </summary>
        private void MenuFilterClearButton_Clicked(object sender, EventArgs e)
        {
            this.MenuFilterFrame.IsVisible = false;
            this._viewBinder.ClearFilter();
            this._viewBinder.ApplyFilter(true);
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
            this.MenuFilterFrame.IsVisible = false;
            _viewBinder.ApplyFilter(true);
        }

        /// <summary>
        /// Each read creates a new Command instance.
        /// </summary>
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

        public ICommand StopLoadingCommand { get { return new Command(() =>     {            IMSClient.RemoteDataManager.Instance.DismissAll();        }); } }

        public void OpenDatePicker()
        {
            DatePicketCtrl.Focus();
        }

        // Properties

        public string TopBarTitle { get; set; }

        public string TopBarSubTitle 
        {
            get {
                return " Elenco Arrivi ";
            }
        }

        public string PageTitle
        {
            get
            {
                return "Elenco Arrivi Piattaforma";
            }
        }

        /// <summary>
        /// Evaluated on every read, so it reflects the printer at the moment a binding asks.
        /// </summary>
        public bool PrinterSet { get { return (Managers.PrintManager.Instance.DefaultPrinter != null); } }
        
        public bool GoHomeButtonVisible { get { return true; } }

        //Events
        protected override async void OnAppearing()
        {

            base.OnAppearing();

            // These must be undone in OnDisappearing. If the handler were not removed, each
            // appearance would add another subscription and one scan would navigate several times.
            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            // The reader is reset only on the first appearance, and only if it is not already
            // open.
            if (!this.PageInitilized && !BarcodeManager.Instance.IsReaderOpened)
            {
                await BarcodeManager.Instance.Reset();
            }

            // Raised here so bindings re-read PrinterSet after a printer may have been set
            // elsewhere.
            this.OnPropertyChanged("PrinterSet");

            // On the first appearance no reload is requested here; later appearances reload the
            // list.
            if (this.PageInitilized)
            {
                this._viewBinder.ExecuteLoadArrPar();
            }

            this.PageInitilized = true;

            // Checked on every appearance, so the error popup comes back until a warehouse is
            // selected.
            if (!SessionManager.Instance.IsMagSelected)
            {
                await App.PopUpErrMsg("Selezionare un magazzino!");
            }

            return;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
        }

        /// <summary>
        /// Null selections and items that are not TravelDocHeadModel are ignored.
        /// </summary>
        private void DocsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var model = e.SelectedItem as TravelDocHeadModel;
                if (model != null)
                {
                    _viewBinder.ExecuteGoToTravelPage(model.IDViaggio);
                }
            }
        }

        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            // Blank data and type-prefixed scans are ignored.
            if (!String.IsNullOrWhiteSpace(data) && !isTypePrefixed)
            {
                //MUST CALL ON MAIN THREAD !!!!
                Device.BeginInvokeOnMainThread(() => {
                    _viewBinder.ExecuteGoToTravelPageByLabel(data);
                });
            }
            
        }

        private void FilterEntry_Completed(object sender, EventArgs e)
        {
            this.MenuFilterFrame.IsVisible = false;
            _viewBinder.ApplyFilter(true);
        }

        /// <summary>
        /// Every keystroke reapplies the filter.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            this._viewBinder.ApplyFilter(true);
        }

        private void ClrSearchButton_Clicked(object sender, EventArgs e)
        {
            // Only the binder's SearchText is reset here; any refresh of the list is left to the
            // binder.
            this._viewBinder.SearchText = null;
        }
    }
}

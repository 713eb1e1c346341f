/*
 * Code-behind for a document list page whose data and actions live in a DirArrPageViewBinder,
 * which serves as the binding context and receives the page itself. While the page is visible, it
 * takes barcode scans through the BarcodeManager event instead of messaging and turns an untyped
 * scan into navigation by label. OnDisappearing undoes the hooks that OnAppearing sets. Returning
 * to the page reloads the list, and hiding the filter panel refreshes it.
 */
using IMSClient.BarcodeReaders;
using IMSCoreLib.Models;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirArrPage : ContentBasePage
    {
        private DirArrPageViewBinder _viewBinder;
        /// <summary>
        /// False until the end of the first OnAppearing, so it tells a first appearance from a
        /// return.
        /// </summary>
        private bool PageInitilized;
        /// <summary>
        /// Each read of these command properties builds a new Command.
        /// </summary>
        public ICommand BackCommand => new Command(() => _viewBinder.GoBack());

        public ICommand GoHomeCommand => new Command(() => App.GoHome());
        public ICommand StopLoadingCommand => new Command(() => RemoteDataManager.Instance.DismissAll());

        
        public string TopBarTitle { get; set; }
        public string TopBarSubTitle => " Elenco Documenti ";
        public string PageTitle => "ELENCO DOCUMENTI";
        /// <summary>
        /// Computed on each read, so bindings update only when
        /// OnPropertyChanged(nameof(PrinterSet)) is raised, as OnAppearing and the SETPRINTER
        /// handler do.
        /// </summary>
        public bool PrinterSet => Managers.PrintManager.Instance.DefaultPrinter != null;
        public bool GoHomeButtonVisible { get { return true; } }

        public DirArrPage() : base(EN_PAGE.DIRARR)
        {
            InitializeComponent();

            _viewBinder = new DirArrPageViewBinder(this);
            BindingContext = _viewBinder;

            TopBarTitle = "DOCUMENTI";
            this.SetUseSafeArea(true);

            MenuFilterStateButton.Clicked += MenuFilterStateButton_Clicked;
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
            MenuFilterFrame.IsVisible = false;
            _viewBinder.Refresh();
        }

        private void FilterToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Closing the filter panel applies the filter, as its check button does.
            MenuFilterFrame.IsVisible = !MenuFilterFrame.IsVisible;
            if (!MenuFilterFrame.IsVisible)
                _viewBinder.Refresh();
        }

        public void OpenDatePicker()
        {
            DatePicketCtrl.Focus();
        }

        #region overrides
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            
            
            // The reader reset runs only once, because the page instance is reused across returns
            // from the detail. The printer subscription is renewed on every appearance, as
            // OnDisappearing removes it.
            if (!PageInitilized)
            {
                if (!BarcodeManager.Instance.IsReaderOpened)
                    await BarcodeManager.Instance.Reset();
            }
            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });

            // Raised here too because the subscription was off while the page was hidden, so a
            // printer change then was missed.
            OnPropertyChanged(nameof(PrinterSet));

            if (PageInitilized) //--> Ritorno dal Dettaglio
            {
                _viewBinder.ExecuteLoadArrPar();
            }

            PageInitilized = true;
            
            // The warehouse check only shows a popup after the reload and does not stop the page.
            if (!SessionManager.Instance.IsMagSelected)
                await App.PopUpErrMsg("Selezionare un magazzino!");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }
        #endregion


        private void DocsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection arrives when the selection is cleared; it and any item that is not
            // a ManDocHeadModel are ignored.
            if (e.SelectedItem != null)
            {
                if (e.SelectedItem is ManDocHeadModel m)
                    _viewBinder.ExecuteGoToPiatDetail(m.IDMandante);
            }
        }

        #region Fisiche non lette

        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            // Only non-blank data without a type prefix is taken as a label.
            if (!string.IsNullOrWhiteSpace(data) && !isTypePrefixed)
            {
                
                // The reader event may arrive off the UI thread, so navigation is run on the main
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _viewBinder.ExecuteGoToPiatDetailByLabel(data);
                });
            }
        }

        #endregion
    }
}

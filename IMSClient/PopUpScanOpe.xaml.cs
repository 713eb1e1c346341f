/*
 * Shows a popup that takes a scanned or typed label code, fetches that label's state history and
 * the documents of its reference label, and binds the results to its own view. A code can arrive
 * four ways: from BarcodeManager's EvDataReceived event (hooked in OnAppearing and unhooked in
 * OnDisappearing), from the entry's Completed event, from ConfirmCommand, or from the
 * constructor's bc argument. Each of these paths can call GetInfo. GetInfo builds StatesList by
 * grouping states by deposit and label, then starts GetDocInfo, which groups documents by trip
 * into Docs. While the popup is open BarcodeManager's messaging is off; closing turns it back on
 * and completes the Task handed out by Result.
 */
using IMSClient.Helpers;
using IMSClient.Managers;
using DalraRel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpScanOpe : PopupPage
    {
        /// <summary>
        /// Static, so every instance shares it: Init sets it to true and OnDisappearing sets it
        /// back to false, whichever popup does so.
        /// </summary>
        public static bool Initialized = false;
        /// <summary>
        /// Null until Result is read; OnDisappearing completes it only when it has been set.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource = null;
        /// <summary>
        /// Every read creates a new TaskCompletionSource, so only the Task from the latest read is
        /// tied to this popup. It completes when the popup closes.
        /// </summary>
        public Task<bool> Result
        {
            get
            {
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// Each read builds a new Command; running it calls DismissAll on the shared
        /// RemoteDataManager and changes nothing on this popup.
        /// </summary>
        public ICommand StopLoadingCommand
        {
            get
            {
                return new Command(() =>
                {
                    RemoteDataManager.Instance.DismissAll();
                });
            }
        }

        /// <summary>
        /// Closes the popup through Exit; the result Task is completed afterwards by
        /// OnDisappearing, not here.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Exit();
                });
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return new Command(async () =>
                {                  
                    // With TotSupporti above 1 the question uses the plural wording with the
                    // count, e.g. 3 gives the three-label wording; otherwise it uses the singular.
                    // PrintLabels runs only when the user answers yes.
                    if (await App.PopUpAskMsg(TravelRow.QtaSup.TotSupporti > 1 ? "Stampare le " + TravelRow.QtaSup.TotSupporti.ToString() + " etichette dei supporti?" : "Stampare l'etichetta del supporto?", false))
                    {
                        await PrintLabels();
                    }
                });
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // A blank or whitespace Barcode does nothing, so the lookup runs only on real
                    // input.
                    if (!string.IsNullOrWhiteSpace(Barcode))
                    {
                        await GetInfo(Barcode);
                    }
                });
            }
        }

        private TravelRowViewModel _TravelRow;
        public TravelRowViewModel TravelRow
        {
            get { return _TravelRow; }
            // Also raises change notices for IsTravel and Found, so bindings on those names
            // refresh together with TravelRow.
            private set
            {
                _TravelRow = value;
                OnPropertyChanged();
                OnPropertyChanged("IsTravel");
                OnPropertyChanged("Found");
            }
        }

        private List<LSInfoViewModel> _StatesList;
        public List<LSInfoViewModel> StatesList
        {
            get { return _StatesList; }
            set { _StatesList = value; OnPropertyChanged(); }
        }

        private List<string> _IDLabels;
        public List<string> IDLabels
        {
            get { return _IDLabels; }
            set { _IDLabels = value; OnPropertyChanged(); }
        }

        private string _IDRifLabel;
        public string IDRifLabel
        {
            get { return _IDRifLabel; }
            set { _IDRifLabel = value; OnPropertyChanged(); }
        }

        private List<LabelBaseModel> _Labels;
        public List<LabelBaseModel> Labels
        {
            get { return _Labels; }
            set { _Labels = value; OnPropertyChanged(); }
        }

        private string _DocStateArr;
        public string DocStateArr
        {
            get { return _DocStateArr; }
            set { _DocStateArr = value; OnPropertyChanged(); }
        }

        private string _DocStateDep;
        public string DocStateDep
        {
            get { return _DocStateDep; }
            set { _DocStateDep = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Read on each access from the session's current deposit, and it raises no change notice
        /// of its own.
        /// </summary>
        public string Mag
        { get { return SessionManager.Instance.CurrentMag.IDDeposito; } }

        private List<RowViewInfo> _Docs;
        public List<RowViewInfo> Docs
        {
            get { return _Docs; }
            set { _Docs = value; OnPropertyChanged(); }
        }

        private string _Header;
        public string Header
        {
            get { return _Header; }
            set { _Header = value; OnPropertyChanged(); }
        }
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { _Message = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Starts fully transparent, so no message color shows until ShowOk or ShowError sets one.
        /// </summary>
        private string _MessageColor = "#00FFFFFF";
        public string MessageColor
        {
            get { return _MessageColor; }
            set { _MessageColor = value; OnPropertyChanged(); }
        }
        private string _OpeButtonText;
        public string OpeButtonText
        {
            get { return _OpeButtonText; }
            set { _OpeButtonText = value; OnPropertyChanged(); }
        }
        private bool _OpeButtonVisible;
        public bool OpeButtonVisible
        {
            get { return _OpeButtonVisible; }
            set { _OpeButtonVisible = value; OnPropertyChanged(); }
        }
        private bool _OpeButtonEnabled;
        public bool OpeButtonEnabled
        {
            get { return _OpeButtonEnabled; }
            set { _OpeButtonEnabled = value; OnPropertyChanged(); }
        }

        public bool PrintButtonVisible
        {
            get { return _PrintButtonVisible; }
            set { _PrintButtonVisible = value; OnPropertyChanged(); }
        }
        private bool _PrintButtonVisible;

        private Color _OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);
        public Color OpeButtonColor
        {
            get { return _OpeButtonColor; }
            set { _OpeButtonColor = value; OnPropertyChanged(); }
        }
        private string _Barcode;
        /// <summary>
        /// Holds the code to look up. The scanner handler writes it, and GetInfo's finally sets it
        /// back to null so the entry is empty for the next scan.
        /// </summary>
        public string Barcode
        {
            get { return _Barcode; }
            set
            {
                _Barcode = value;
                OnPropertyChanged();               
            }
        }

        private string _IDLabel;
        public string IDLabel
        {
            get { return _IDLabel; }
            set { _IDLabel = value; OnPropertyChanged(); }
        }


        public PopUpScanOpe()
        {
            Init();
        }

        public PopUpScanOpe(IMSCoreLib.EN_ARRDEP arrdep, bool confirmationEnabled, string bc)
        {
            Init();
            // confirmationEnabled only sets OpeButtonEnabled; the other button flags keep their
            // defaults.
            OpeButtonEnabled = confirmationEnabled;
            if (!string.IsNullOrWhiteSpace(bc))
            {
                // GetInfo is started without being awaited, so the constructor returns before the
                // lookup ends and the bound properties fill in later.
                GetInfo(bc).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Shared by both constructors. Any exception, including one from InitializeComponent, is
        /// sent to App.TrackError and swallowed, so construction goes on even if part of this setup
        /// failed.
        /// </summary>
        private void Init()
        {
            try
            {
                Initialized = true;
                InitializeComponent();
                CloseWhenBackgroundIsClicked = true;
                // disabilita messaggistica su barcode
                BarcodeManager.Instance.MessagingEnabled = false;
                // The page binds to itself, so XAML bindings read the properties of this class.
                BindingContext = this;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Runs for BarcodeManager reads while the popup is shown. It first clears the message.
        /// Only non-blank data without a type prefix is treated as a label: it is copied into
        /// Barcode so the entry shows it, then looked up.
        /// </summary>
        private async void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            ShowOk("");
            if (!string.IsNullOrWhiteSpace(data) && !isTypePrefixed)
            {
                Barcode = data;
                await GetInfo(data);
            }
        }

        private void ShowError(string message)
        {
            // Red text for failures; ShowOk uses black.
            Message = message; MessageColor = "#FF0000";
        }
        private void ShowOk(string message)
        {
            Message = message; MessageColor = "#000000";
        }
        private void Clear()
        {
            Header = "AZIONE";
            Message = null;
        }

        /// <summary>
        /// Pushes a PopUpMsg dialog on top of this popup and returns whatever the dialog completes
        /// its Result with.
        /// </summary>
        public async Task<bool> PopUpMsg(string message)
        {
            PopUpMsg messageDialog = new PopUpMsg(message, false, false, false);
            await Navigation.PushPopupAsync(messageDialog, App.ANIMATE_NAV);
            return await messageDialog.Result;
        }

        /// <summary>
        /// Clears the document states and the reference label first. A blank label then returns
        /// before anything else changes, leaving Labels and StatesList with their old values.
        /// </summary>
        public async Task GetInfo(string label)
        {
            DocStateArr = null;
            DocStateDep = null;
            IDRifLabel = null;
            if (string.IsNullOrWhiteSpace(label)) return;
            ShowOk("");
            PrintButtonVisible = false;
            IDLabel = label;

            // verifico connessione 
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                // This return comes before the try, so the finally does not run and Barcode keeps
                // the scanned value.
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                IsBusy = true;
                // IDLabel was set from the raw text above. Only the lookup uses the stripped form,
                // e.g. "ABC\r\n" looks up "ABC".
                label = label.Replace("\r", "").Replace("\n", "");

                var labelsModels = new List<LabelBaseModel>();
                var res = await IMSClient.Managers.LabelsManager.Instance.GetLabelsInfo(label);
                var lbls = new List<LabelBaseModel>();

                // States are handled only when the call succeeded and returned a state list.
                // Otherwise the error popup is awaited, StatesList becomes null, and Labels is set
                // to the still-empty list below.
                if (res.Event == OutcomeEvents.success && res.Element.LabelStates != null)
                {
                    var listStatus = new List<LSInfoViewModel>();
                    // Sorted by Data, then Ora, so for each label, deposit and direction the state
                    // written last in the loop is the latest one. E.g. two ARR states at one
                    // deposit dated 5 and 9 leave ArrState holding the one dated 9.
                    var labelsState = res.Element.LabelStates.OrderBy(l => l.Data).ThenBy(l => l.Ora).ToList();

                    // Distinct label ids are taken before the loop, so every deposit entry created
                    // below gets one slot per label, even for labels never seen at that deposit.
                    IDLabels = labelsState.Select(l => l.IDLabel).Distinct().ToList();
                    IDRifLabel = res.Element.IDLabelRif;
                    foreach (var ls in labelsState)
                    {      
                        var idLabel = ls.IDLabel;
                        var idDep = ls.IDMag;
                        var ad = ls.ArrDep;
                        var state = ls.State;

                        var lm = new LabelBaseModel() { IDLabel = idLabel, c1 = ls.SupType.ToString() };
                        labelsModels.Add(lm);
                        // Labels keeps one model per IDLabel: the first one seen in date order,
                        // with its support type in c1.
                        if (!lbls.Any(l => l.IDLabel == lm.IDLabel))
                            lbls.Add(lm);
                        // States without a deposit or a label id are left out of StatesList but
                        // still count toward Labels.
                        if (!string.IsNullOrWhiteSpace(idDep) && !string.IsNullOrWhiteSpace(idLabel))
                        {      
                            var info = listStatus.FirstOrDefault(l => l.IDDeposito == idDep);
                            if (info == null)
                            {
                                info = new LSInfoViewModel(idDep, null);
                                foreach (var id in IDLabels)
                                    info.LabelsList.Add(new LS2InfoViewModel(id));
                                listStatus.Add(info);
                            }
                            var lsInfo = info.LabelsList.FirstOrDefault(l => l.IDLabel == idLabel);
                            // IDLabels already holds every id in labelsState, so a slot is
                            // normally found; this branch creates one otherwise.
                            if (lsInfo == null)
                            {
                                lsInfo = new LS2InfoViewModel(idLabel);
                                info.LabelsList.Add(lsInfo);
                            }
                            var lsd = new LS3InfoViewModel();
                            lsd.StateDateInt = ls.Data;
                            lsd.StateTimeInt = ls.Ora;
                            lsd.LabelState = state.GetImsLblState();
                            // A state whose direction is neither ARR nor DEP is built but stored
                            // nowhere.
                            if (ad == EN_ARRDEP.ARR)
                            {
                                lsInfo.ArrState = lsd;
                            }
                            else if (ad == EN_ARRDEP.DEP)
                            {
                                lsInfo.DepState = lsd;
                            }
                        }
                    }
                    StatesList = listStatus;
                    // GetDocInfo is not awaited, so Docs fills in after GetInfo has returned and
                    // the finally has cleared IsBusy.
                    GetDocInfo(IDRifLabel);
                }
                else
                {
                    await App.PopUpErrMsg("Errore: " + res.Error?.Message);
                    StatesList = null;
                }

                Labels = lbls;


            }
            catch (Exception ex)
            {
                // The exception text is shown in red; the finally still clears IsBusy and Barcode.
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                // reset
                Barcode = null;
            }
        }

        /// <summary>
        /// Groups documents by trip. A document with IDViaggio above 0 whose trip already has a row
        /// adds its quantities to that row; any other document gets a new row, so trip ids of 0 or
        /// less never merge. Docs is null while loading and stays null if the call fails or returns
        /// no element.
        /// </summary>
        private async void GetDocInfo(string idLabelRif)
        {
            Docs = null;
            var docs = new List<RowViewInfo>();
            var res = await RemoteDataManager.Instance.DocDataService.GetLabelInfo(idLabelRif);
            
            if (res.Event == OutcomeEvents.success)
                if(res.Element != null)
                { 
                    foreach (var doc in res.Element.Documenti)
                    {
                        if (doc.IDViaggio > 0)
                        {
                            var tripRow = docs.FirstOrDefault(r => r.IDViaggio == doc.IDViaggio);
                            if (tripRow != null)
                            {
                                tripRow.Qta.Add(new IMSCoreLib.Models.QtaSupporti(doc.Pallet, doc.PalletEUR, doc.Colli, doc.Bins, doc.Roll, doc.Peso));
                                continue;
                            }
                        }
                        // prevRow is the last row added, not the row with the same trip. A document
                        // whose trip was already listed joins that row and skips this step, so it
                        // never changes neighbouring plates.
                        var prevRow = docs.Count > 0 ? docs[docs.Count - 1] : null;
                        var d = new RowViewInfo();
                        d.IDViaggio = doc.IDViaggio;
                        d.From = doc.RagSocOrigine;
                        d.To = doc.RagSocDestinazione;
                        // IsStart marks a row whose leg begins at the route's first origin; IsEnd
                        // marks one that ends at its final destination.
                        d.IsStart = doc.IDOrigine == doc.IDOrigineIni;
                        d.IsEnd = doc.IDDestinazione == doc.IDDestinazioneFin;
                        d.TargaPrec = doc.TargaPre;
                        d.TargaSuc = doc.TargaSuc;

                        // Plates chain between neighbouring rows. The new row takes the previous
                        // row's next plate, and a previous row without a plate takes the new row's
                        // prior plate. E.g. rows A then B: B.Targa = A.TargaSuc, and a blank
                        // A.Targa becomes B.TargaPrec.
                        if (prevRow != null)
                            d.Targa = prevRow.TargaSuc;
                        if (prevRow != null && string.IsNullOrWhiteSpace(prevRow.Targa))
                            prevRow.Targa = d.TargaPrec;
                        d.Qta.Add(new IMSCoreLib.Models.QtaSupporti(doc.Pallet, doc.PalletEUR, doc.Colli, doc.Bins, doc.Roll, doc.Peso));
                        docs.Add(d);
                    }
                    Docs = docs;
                }
        }

        public async Task PrintLabels()
        {          
            // verifico connessione 
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                // This return comes before the try, so focus is not moved back to the entry.
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                IsBusy = true;
               
            }
            catch (Exception ex)
            {
                ShowError("Errore stampa. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Focus returns to the barcode entry so the next typed or scanned code lands
                // there.
                BCEntry.Focus();
            }
        }

        protected override void OnAppearing()
        {
            // The entry gets focus about 100 ms later on the main thread, where UI calls must run;
            // Task.Run means OnAppearing does not wait for it.
            Task.Run(() =>
            {
                Task.Delay(100).ContinueWith(t => Device.BeginInvokeOnMainThread(() => BCEntry.Focus()));
            });

            // Messaging is turned off here as well as in Init, and the handler is added;
            // OnDisappearing undoes both.
            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            base.OnAppearing();
        }

        /// <summary>
        /// The popup is removed; OnDisappearing completes the result.
        /// </summary>
        async Task Exit()
        {
            await Navigation.PopPopupAsync(true);
        }

        protected override void OnDisappearing()
        {
            // Completes the Task from the latest Result read with true, however the popup closed;
            // TrySetResult does nothing if that Task is already complete.
            if (_taskCompletionSource != null)
            {
                _taskCompletionSource.TrySetResult(true);
            }
            Initialized = false;
            // Turning messaging back on and removing the handler means later scans no longer reach
            // this page.
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            base.OnDisappearing();
        }

        async void BCEntry_Completed(object sender, EventArgs e)
        {
            // Runs when typing in the entry is finished; for a blank Barcode, GetInfo only clears
            // the document states and returns.
            await this.GetInfo(Barcode);
        }

        
    }
}

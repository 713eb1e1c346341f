/*
 * Shows a popup for one document row where the user can confirm or undo the document, confirm
 * single labels by a two-part code and print support labels, and then tells the caller whether
 * server data was changed. The constructor binds the page to itself, subscribes to document and
 * label confirmation messages for the same document ID, and sets the action button through
 * Refresh. Confirm, Undo, ConfirmLabel and LOC_PrintLabels each call a manager service and then
 * ReloadData, which reads the document state and label counts from the server into PiatRow and
 * calls Refresh again. UpdateData becomes true once a confirm or undo call returns, and SetResult
 * passes it to whoever awaits Result when the popup closes.
 */
using IMSClient.Helpers;
using IMSClient.Managers;
using IMSCoreLib;
using IMSCoreLib.ModelsReq;
using Newtonsoft.Json;
using DalraRel;
using EN_PRINT_SUP_CHOICE = DalraRel.EN_PRINT_SUP_CHOICE;
using EN_LABEL_STATE = DalraRel.EN_LABEL_STATE;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPiatRowOpe : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Static flag shared by all instances. The constructor sets it to true and OnDisappearing
        /// sets it to false, so other code can check whether this popup is open.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// Task source behind Result. Each read of Result replaces it, and SetResult completes it.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;
        private PiatDtlRowViewModel _PiatRow;
        private string _Header;
        private string _Message;
        private string _OpeButtonText;
        /// <summary>
        /// Starts transparent: in #AARRGGBB form the 00 alpha hides the message color until
        /// ShowError or ShowOk sets one.
        /// </summary>
        private string _MessageColor = "#00FFFFFF";
        private bool _OpeButtonVisible = true;
        private bool _ConfLabelVisible = false;
        private bool _PrintButtonVisible = true;
        private Color _OpeButtonColor = Color.Transparent;
        private string _Label1ToConf;
        private string _Label2ToConf;
        private string _HeaderBackGround = "#00FFFFFF";

        public Task<bool> Result
        {
            get
            {
                // Each read creates a new source. The caller must read Result once and await that
                // task. A later read replaces the source, and SetResult never completes the
                // earlier task.
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// OnDisappearing, Exit and OnBackButtonPressed all call this, so it can run more than once
        /// per close. TrySetResult keeps only the first value and ignores the rest. If Result was
        /// never read, a source is created just to hold the value.
        /// </summary>
        private void SetResult(bool result)
        {
            try
            {
                if (_taskCompletionSource == null)
                    _taskCompletionSource = new TaskCompletionSource<bool>();
                _taskCompletionSource.TrySetResult(result);
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Becomes true as soon as a confirm or undo call returns from the server, whatever its
        /// outcome. It is the value handed to SetResult.
        /// </summary>
        public bool UpdateData { get; private set; }
        public ICommand CancelCommand
        {
            get
            {
                // Each get returns a new Command. Exit pops the popup and then completes Result.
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
                    Message = null;
                    // LOC_PrintLabels reads the default printer's label type, so a printer must be
                    // chosen first. If the user cancels the selection, nothing is printed.
                    if (PrintManager.Instance.DefaultPrinter == null)
                    {
                        await App.PopUpMsg("Selezionare una stampante di default!");
                        if (!await App.SelectPrinter())
                            return;
                    }
                    // The user picks which supports to print, shown against the total label count.
                    // NONE means cancel.
                    var printChoice = await App.PopUpPrintSupporti(PiatRow.Supporti, TotLabels);
                    if (printChoice != EN_PRINT_SUP_CHOICE.NONE)
                        await LOC_PrintLabels(PiatRow, printChoice);
                });
            }
        }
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

        public ICommand SelectPrinterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var ret = await App.SelectPrinter();
                    // Only a successful selection refreshes the bound printer code.
                    if (ret)
                        OnPropertyChanged(nameof(SelectedPrinterCode));
                });
            }
        }

        public PiatDtlRowViewModel PiatRow
        {
            get { return _PiatRow; }
            // Private setter: the constructor sets the row once, and ReloadData then changes it in
            // place.
            private set
            {
                _PiatRow = value;
                OnPropertyChanged();
            }
        }
        public string Header
        {
            get { return _Header; }
            set
            {
                _Header = value;
                OnPropertyChanged();
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                OnPropertyChanged();
            }
        }
        public string MessageColor
        {
            get { return _MessageColor; }
            set
            {
                _MessageColor = value;
                OnPropertyChanged();
            }
        }
        public string OpeButtonText
        {
            get { return _OpeButtonText; }
            set
            {
                _OpeButtonText = value;
                OnPropertyChanged();
            }
        }
        public bool OpeButtonVisible
        {
            get { return _OpeButtonVisible; }
            set
            {
                _OpeButtonVisible = value;
                OnPropertyChanged();
            }
        }
        public bool ConfLabelVisible
        {
            get { return _ConfLabelVisible; }
            set
            {
                _ConfLabelVisible = value;
                OnPropertyChanged();
            }
        }
        public bool PrintButtonVisible
        {
            get { return _PrintButtonVisible; }
            set
            {
                _PrintButtonVisible = value;
                OnPropertyChanged();
            }
        }
        public Color OpeButtonColor
        {
            get { return _OpeButtonColor; }
            set
            {
                _OpeButtonColor = value;
                OnPropertyChanged();
            }
        }
        public string Label1ToConf
        {
            get { return _Label1ToConf; }
            set
            {
                _Label1ToConf = value;
                OnPropertyChanged();
            }
        }
        public string Label2ToConf
        {
            get { return _Label2ToConf; }
            set
            {
                _Label2ToConf = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Joins the two typed parts with a dot: "12" and "345" give "12.345". This is the code
        /// checked against AvailableLabels.
        /// </summary>
        private string LabelToConf => $"{Label1ToConf}.{Label2ToConf}";

        public string HeaderBackGround
        {
            get => _HeaderBackGround;
            set
            {
                _HeaderBackGround = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null when no default printer is set.
        /// </summary>
        public string SelectedPrinterCode => PrintManager.Instance.DefaultPrinter?.Code;
        /// <summary>
        /// Label codes the user may confirm. The constructor sets this once. When it is null, every
        /// code is rejected as invalid.
        /// </summary>
        private IEnumerable<string> AvailableLabels;
        /// <summary>
        /// These three values are computed from PiatRow and raise no change notice on their own;
        /// Refresh raises them after the row changes. With no row they give 0, 0 and false.
        /// </summary>
        public int TotLabels => PiatRow?.TotLabels ?? 0;
        public int DoneLabels => PiatRow?.TotDoneLabels ?? 0;
        public bool ShowLabels => PiatRow != null && PiatRow.TotLabels > 0;

        public PopUpPiatRowOpe(PiatDtlRowViewModel piatRow, IEnumerable<string> availableLabels)
        {
            try
            {
                // Set before InitializeComponent, so the flag stays true even if the rest of the
                // constructor throws and the exception is only tracked.
                Initialized = true;
                InitializeComponent();
                // Messages carry a document ID as a string. Only one that matches this row's
                // IDDocumento triggers a reload, run on the main thread because the reload updates
                // bound properties. OnDisappearing removes both subscriptions.
                MessagingCenter.Subscribe<string>(this, "DOCCONFIRMED", (iddoc) =>
                {
                    if (iddoc == piatRow.IDDocumento.ToString())
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ReloadData();
                        });
                });
                MessagingCenter.Subscribe<string>(this, "LABELCONFIRMED", (iddoc) =>
                {
                    if (iddoc == piatRow.IDDocumento.ToString())
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ReloadData();
                        });
                });
                CloseWhenBackgroundIsClicked = true;
                AvailableLabels = availableLabels;
                // The page is its own binding context, so the XAML binds to the properties and
                // commands declared here. PiatRow is assigned after this so that its change notice
                // reaches the bindings.
                BindingContext = this;
                PiatRow = piatRow;
                // Sets the button text, visibility and color from the initial row state. This
                // needs a non-null row, because Refresh reads PiatRow.STATE directly.
                Refresh();
            }
            catch (Exception e) { App.TrackError(e); }
        }

        /// <summary>
        /// Red marks failure and green marks success in the message area.
        /// </summary>
        private void ShowError(string message)
        {
            Message = message;
            MessageColor = "#FF0000";
        }
        private void ShowOk(string message)
        {
            Message = message;
            MessageColor = "#009900";
        }
        /// <summary>
        /// Derives the action button from the row state and label counts. In DACON with 5 labels of
        /// which 3 are done, the text is FORZA CONFERMA; with 0 labels, or 5 of 5 done, it is
        /// CONFERMA. CON switches the button to the undo text and color. Call this after any change
        /// to the row's state or counts.
        /// </summary>
        private void Refresh()
        {
            OnPropertyChanged(nameof(TotLabels));
            OnPropertyChanged(nameof(DoneLabels));
            OnPropertyChanged(nameof(ShowLabels));
            switch (PiatRow.STATE)
            {
                case EN_MANDOC_STATE.DACON:
                    if (TotLabels > 0 && DoneLabels != TotLabels)
                        OpeButtonText = "FORZA CONFERMA";
                    else
                        OpeButtonText = "CONFERMA";
                    OpeButtonVisible = true;
                    ConfLabelVisible = true;
                    OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);
                    break;
                case EN_MANDOC_STATE.CON:
                    OpeButtonText = "ANNULLA";
                    OpeButtonVisible = true;
                    ConfLabelVisible = false;
                    OpeButtonColor = Color.FromHex(ColorUtility.UndoHex);
                    break;
                // Any other state hides the action and keeps the previous text and color.
                default:
                    OpeButtonVisible = false;
                    ConfLabelVisible = false;
                    break;
            }
        }
        private void Clear()
        {
            Header = "AZIONE";
            HeaderBackGround = "";
            Message = null;
        }

        /// <summary>
        /// Network access is checked first, then IsBusy blocks a second call while one is running.
        /// A success that returns no element is shown as an error. Errors of type canceled are
        /// ignored; other errors are tracked and shown.
        /// </summary>
        public async Task Confirm()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                var ret = await RemoteDataManager.Instance.DocDataService.ConfirmDoc(PiatRow.IDDocumento, IMSCoreLib.EN_ARRDEP.DEP);
                // Set before the outcome is checked, so the caller is told to reload even when the
                // confirm failed.
                UpdateData = true;
                switch (ret.Event)
                {
                    case OutcomeEvents.success:
                        if (ret.Element == null)
                        {
                            ShowError("Errore!");
                        }
                        else
                        {
                            ShowOk("Confermato!");
                            OpeButtonVisible = false;
                            ConfLabelVisible = false;
                            // ReloadData is not awaited. The buttons hidden just above stay hidden
                            // only until its Refresh sets them again from the new state.
                            ReloadData();
                        }
                        break;
                    case OutcomeEvents.error:
                        if (ret.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(ret.Error);
                            ShowError("Errore conferma (2). " + ret.Error?.Message);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ShowError("Errore conferma. " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Works like Confirm, but first asks the user for confirmation and has no IsBusy check
        /// before it starts. After a successful undo, the label state for this row's IDEtichetta in
        /// the current depot is reset and awaited before the reload starts, so the counts that are
        /// read back already reflect the reset.
        /// </summary>
        public async Task Undo()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            var conf = await App.PopUpAskMsg("Annullare la conferma?");
            if (!conf)
                return;
            try
            {
                var rdm = RemoteDataManager.Instance;
                IsBusy = true;
                var ret = await rdm.DocDataService.UndoDoc(PiatRow.IDDocumento, IMSCoreLib.EN_ARRDEP.DEP);
                UpdateData = true;
                switch (ret.Event)
                {
                    case OutcomeEvents.success:
                        if (ret.Element == null)
                        {
                            ShowError("Errore!");
                        }
                        else
                        {
                            await LabelsManager.Instance.ResetLabelState(PiatRow.IDEtichetta, SessionManager.Instance.CurrentMag.IDDeposito, DalraRel.EN_ARRDEP.DEP);
                            // Not awaited, so the OK message and the hidden buttons are set before
                            // the reload ends. Its Refresh then sets the buttons from the state
                            // read back.
                            ReloadData();
                            ShowOk("Annullato!");
                            OpeButtonVisible = false;
                            ConfLabelVisible = false;
                        }
                        break;
                    case OutcomeEvents.error:
                        if (ret.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(ret.Error);
                            ShowError("Errore annullamento (2): " + ret.Error.Message);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ShowError("Errore: " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. A locked row makes it return silently. A code
        /// missing from AvailableLabels, or a null AvailableLabels, shows an invalid-label error
        /// without calling the server.
        /// </summary>
        private async void ConfirmLabel(string idLabel, long idDocumento)
        {
            if (PiatRow.IsLocked)
                return;
            if (AvailableLabels != null && AvailableLabels.Contains(idLabel))
            {
                var ret = await ConfirmManager.Instance.ConfirmLabel(idLabel, IMSCoreLib.EN_ARRDEP.DEP, idDocumento, true);
                if (ret.Event == OutcomeEvents.success)
                {
                    // The label may be confirmed while the document is not. The user is asked to
                    // retry, and the data is still reloaded.
                    if (ret.Element == EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED)
                        await App.PopUpErrMsg("Problema nella conferma, riprovare!");
                    ReloadData();
                }
                else
                {
                    await App.PopUpErrMsg("Errore conferma etichetta!");
                }
            }
            else
            {
                await App.PopUpErrMsg("Etichetta non valida!");
            }
        }

        /// <summary>
        /// Removes every subscription added by this instance, so a closed popup stops reloading and
        /// is no longer kept alive by the messenger or the barcode manager. The result is reported
        /// here too, so a popup closed by a tap outside it completes Result as well.
        /// </summary>
        protected override void OnDisappearing()
        {
            BarcodeManager.Instance.EvPrinterSet -= Instance_EvPrinterSet;
            Initialized = false;
            MessagingCenter.Unsubscribe<string>(this, "DOCCONFIRMED");
            MessagingCenter.Unsubscribe<string>(this, "LABELCONFIRMED");
            SetResult(UpdateData);
            base.OnDisappearing();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing, so each appearance adds one handler and
            // each disappearance removes it.
            BarcodeManager.Instance.EvPrinterSet += Instance_EvPrinterSet;
        }

        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            ReloadData();
        }

        private void Instance_EvPrinterSet(string printerCode)
        {
            // Refreshes the bound printer code whenever the barcode manager reports a newly set
            // printer.
            OnPropertyChanged(nameof(SelectedPrinterCode));
        }

        /// <summary>
        /// In DACON the question depends on the labels. With TotLabels 5 and DoneLabels 3, the user
        /// is warned that not all goods are confirmed. With 0 labels or all labels done, they are
        /// asked to confirm all supports. CON goes to Undo, which asks its own question. Other
        /// states do nothing.
        /// </summary>
        private async void OpeButton_Clicked(object sender, EventArgs e)
        {
            Message = null;
            switch (PiatRow.STATE)
            {
                case EN_MANDOC_STATE.DACON:
                    if (TotLabels > 0 && TotLabels != DoneLabels)
                    {
                        var p = await App.PopUpAskMsg("La merce non è stata confermata tutta, continuare lo stesso?");
                        if (!p)
                            return;
                    }
                    else
                    {
                        var p = await App.PopUpAskMsg("Confermare tutti i supporti?");
                        if (!p)
                            return;
                    }
                    await Confirm();
                    break;
                case EN_MANDOC_STATE.CON:
                    await Undo();
                    break;
            }
        }

        /// <summary>
        /// Builds the field map for one printed label, keyed by template field names. Long text is
        /// split at 40 characters into a pair of keys: a 55-character value puts its first 40
        /// characters in the first key and the last 15 in the second. A null or shorter value goes
        /// whole into the first key, with "" in the second. If anything throws, the error is
        /// tracked and the entries added so far are returned.
        /// </summary>
        private Dictionary<string, object> GetDataForLabel(PiatDtlRowViewModel row, LabelModel lbl)
        {
            Dictionary<string, object> dati = new Dictionary<string, object>();
            try
            {
                dati.Add("BARCODE",      lbl.IDLabel);
                dati.Add("IDRIF",        lbl.IDRif);
                dati.Add("IDRIF3",       lbl.IDRif3);
                dati.Add("IDRIF2",       lbl.IDRif2);
                

                // chars is fixed at 40, so every chars > 0 check below passes.
                int chars = 40;
                var desFinale = row.DestFinaleOut;
                if (chars > 0 && desFinale != null && desFinale.Length > chars)
                {
                    dati.Add("DESFINALE",  desFinale.Substring(0, chars));
                    dati.Add("DESFINALE2", desFinale.Substring(chars));
                }
                else
                {
                    dati.Add("DESFINALE",  desFinale);
                    dati.Add("DESFINALE2", "");
                }

                var carIniziale = row.Carico;
                if (chars > 0 && carIniziale != null && carIniziale.Length > chars)
                {
                    dati.Add("CARINIZIALE",  carIniziale.Substring(0, chars));
                    dati.Add("CARINIZIALE2", carIniziale.Substring(chars));
                }
                else
                {
                    dati.Add("CARINIZIALE",  carIniziale);
                    dati.Add("CARINIZIALE2", "");
                }

                var cliente = row.RagSocMandante;
                if (chars > 0 && cliente != null && cliente.Length > chars)
                {
                    dati.Add("CLIENTE",  cliente.Substring(0, chars));
                    dati.Add("CLIENTE2", cliente.Substring(chars));
                }
                else
                {
                    dati.Add("CLIENTE",  cliente);
                    dati.Add("CLIENTE2", "");
                }

                dati.Add("SUPPORTI",     row.Supporti?.OutSupporti);
                dati.Add("SUPPORTO",     lbl.SupType == DalraRel.EN_SUP_TYPE.NULL ? "" : $"{lbl.SupType}");
                // Supporti is dereferenced directly. If it is null, this throws, and the map ends
                // here through the catch.
                int tot = row.Supporti.TotSupporti;
                // When App.COLLILABEL_ALL is false and the row has colli, all colli count as one
                // support: TotSupporti 10 with Colli 6 gives 10 - 6 + 1 = 5.
                if (!App.COLLILABEL_ALL)
                    if (row.Colli != null && row.Colli > 0)
                        tot = tot - (int)row.Colli.Value + 1;
                dati.Add("TOTSUPPORTI",  $"{tot}");
                // Null when the label has no n1.
                dati.Add("NSUPPORTO",    lbl.n1?.ToString());

                
                var car = row.CitOrigine;
                if (chars > 0 && car != null && car.Length > chars)
                {
                    dati.Add("CAR",  car.Substring(0, chars));
                    dati.Add("CAR2", car.Substring(chars));
                }
                else
                {
                    dati.Add("CAR",  car);
                    dati.Add("CAR2", "");
                }

                var scar= row.CitDestinazione;
                if (chars > 0 && scar != null && scar.Length > chars)
                {
                    dati.Add("SCAR",  scar.Substring(0, chars));
                    dati.Add("SCAR2", scar.Substring(chars));
                }
                else
                {
                    dati.Add("SCAR",  scar);
                    dati.Add("SCAR2", "");
                }

                dati.Add("DATASCA", row.DataScarico?.ToDateString());
                dati.Add("DATACAR", row.DataPart?.ToDateString());
                
                // DES is filled from the same DestFinaleOut value as DESFINALE.
                var des = row?.DestFinaleOut;
                if (chars > 0 && des != null && des.Length > chars)
                {
                    dati.Add("DES",  des.Substring(0, chars));
                    dati.Add("DES2", des.Substring(chars));
                }
                else
                {
                    dati.Add("DES",  des);
                    dati.Add("DES2", "");
                }

            }
            catch (Exception e) { App.TrackError(e); };
            return dati;
        }
        /// <summary>
        /// Creates labels on the server for the row's support quantities and the chosen option,
        /// then prints them with the TRV template for the default printer's label type. A default
        /// printer must be set; if it is null, the access below throws and is shown as a print
        /// error.
        /// </summary>
        public async Task LOC_PrintLabels(PiatDtlRowViewModel docView, EN_PRINT_SUP_CHOICE printChoice)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                Message = null;
                IsBusy = true;
                var LBL = LabelsManager.Instance;
                var PRT = PrintManager.Instance;
                // Copies the row's support quantities into the request that AddLabels uses to
                // create the labels.
                var sup = new QtaSupporti();
                sup.Colli = docView.Colli;
                sup.Euro = docView.PalletEUR;
                sup.Pedane = docView.Pallet;
                sup.Peso = docView.Peso;
                sup.Roll = docView.Roll;
                sup.StBins = docView.Bins;
                var retLbl = await LBL.AddLabels(docView.IDEtichetta, sup, printChoice);
                if (retLbl.Event == OutcomeEvents.success)
                {
                    var retTemplate = await LBL.GetLabelTemplate(EN_ETI_MODEL.TRV, PRT.DefaultPrinter.EtiType.GetRenveviaEtiType());
                    if (retTemplate.Event == OutcomeEvents.success)
                    {
                        // When the server returns a blank template, falls back to the built-in ZPL
                        // template for the printer's label type, if one exists.
                        if (string.IsNullOrWhiteSpace(retTemplate.Element.Template))
                        {
                            string t = null;
                            if (Const.Default_Trv_templates_ZPL.ContainsKey(PRT.DefaultPrinter.EtiType))
                                t = Const.Default_Trv_templates_ZPL[PRT.DefaultPrinter.EtiType];
                            retTemplate.Element.Template = t;
                        }
                        // If the template is still blank, nothing is printed, but the data is
                        // still reloaded below.
                        if (!string.IsNullOrWhiteSpace(retTemplate.Element.Template))
                        {
                            List<Dictionary<string, object>> labels = new List<Dictionary<string, object>>();
                            // Builds one field map per label returned by AddLabels, and all of
                            // them are printed together in a single call.
                            foreach (var lbl in retLbl.Element.Labels)
                            {
                                var dati = GetDataForLabel(docView, lbl);
                                labels.Add(dati);
                            }
                            var ret = await PRT.PrintData(labels, retTemplate.Element.Template);
                            if (ret.Event == OutcomeEvents.error)
                            {
                                string msg = "Impossibile stampare! \r\n";
                                // Only a socket error adds the unreachable-printer line; any other
                                // error shows just the generic text.
                                if (ret.Error.GetType() == typeof(System.Net.Sockets.SocketException))
                                    msg += "Stampante non raggiungibile";
                                await App.PopUpErrMsg(msg);
                            }
                        }
                        ReloadData();
                    }
                    else ShowError("Errore stampa. " + retTemplate.Error?.Message);
                }
                else ShowError("Errore stampa. " + retLbl.Error?.Message);
            }
            catch (Exception e) { ShowError("Errore stampa. " + e.Message); }
            finally { IsBusy = false; }
        }
        /// <summary>
        /// async void, so callers continue before it ends. The label counts are read only if the
        /// state read succeeds. Refresh runs even when either call fails, redrawing from the
        /// current values. Exceptions are tracked, not shown.
        /// </summary>
        public async void ReloadData()
        {
            try
            {
                var ret = await RemoteDataManager.Instance.DocDataService.GetStatoDocumento(PiatRow.IDDocumento, IMSCoreLib.EN_ARRDEP.DEP);
                if (ret.Event == OutcomeEvents.success)
                {
                    // Changes the row object passed to the constructor in place, so any other
                    // holder of that object sees the new state and counts.
                    PiatRow.STATE = ret.Element.ManDocState;
                    var LBLSret = await LabelsManager.Instance.GetLabels(PiatRow.IDEtichetta, DalraRel.EN_ARRDEP.DEP);
                    if (LBLSret.Event == OutcomeEvents.success)
                        if (LBLSret.Element.Labels != null)
                        {
                            // Counts only labels in CON state as done.
                            PiatRow.TotLabels = LBLSret.Element.Labels.Count;
                            PiatRow.TotDoneLabels = LBLSret.Element.Labels.Where(l => l.State == EN_LABEL_STATE.CON).Count();
                        }
                }
                Refresh();
            }
            catch (Exception e) { App.TrackError(e); }
        }

        private async Task Exit()
        {
            // Pops the popup first, then completes Result. OnDisappearing also completes it, and
            // TrySetResult keeps the first of these calls; both pass the same UpdateData value.
            await Navigation.PopPopupAsync();
            SetResult(UpdateData);
        }
        protected override bool OnBackButtonPressed()
        {
            // Completes Result before the base handling decides what the back button does.
            SetResult(UpdateData);
            return base.OnBackButtonPressed();
        }

        private void ConfLabelButton_Clicked(object sender, EventArgs e)
        {
            // Both parts of the code must be filled. If either is blank, the tap does nothing.
            if (!string.IsNullOrWhiteSpace(Label1ToConf) && !string.IsNullOrWhiteSpace(Label2ToConf))
                ConfirmLabel(LabelToConf, PiatRow.IDDocumento);
        }
    }
}

/*
 * Shows one trip row's document in a popup where the operator can confirm it on the server or undo
 * that confirmation, confirm single labels entered in two parts, and print the row's labels. The
 * page is its own binding context: Refresh turns the row's state and lock flag into button text,
 * colour and visibility, and ReloadData fetches fresh document and label states from the server
 * and then calls Refresh. Confirm, Undo, printing, label confirmation and the DOCCONFIRMED and
 * LABELCONFIRMED messages for the same document all lead to ReloadData. Printing creates the
 * labels on the server, gets a template, builds one field map per label and sends them to the
 * default printer. A caller awaits Result, which completes with UpdateData however the popup
 * closes.
 */
using IMSClient.Helpers;
using IMSClient.Managers;
using IMSCoreLib;
using IMSCoreLib.Models;
using IMSCoreLib.ModelsReq;
using DalraRel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LabelModel = DalraRel.LabelModel;
using EN_PRINT_SUP_CHOICE = DalraRel.EN_PRINT_SUP_CHOICE;
using EN_ARRDEP = IMSCoreLib.EN_ARRDEP;
using QtaSupporti = DalraRel.QtaSupporti;
using EN_LABEL_STATE = IMSCoreLib.EN_LABEL_STATE;
using EN_SUP_TYPE = DalraRel.EN_SUP_TYPE;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpRowOpe : PopupPage
    {
        /// <summary>
        /// Static, so it is shared by every instance: the constructor sets it and OnDisappearing
        /// clears it.
        /// </summary>
        public static bool Initialized = false;

        private TaskCompletionSource<bool> _taskCompletionSource;
        private SemaphoreSlim S;
        /// <summary>
        /// Created lazily here and in SetResult, so the caller gets the same task whether it reads
        /// Result before or after the popup closes.
        /// </summary>
        public Task<bool> Result
        {
            get
            {
                if (_taskCompletionSource == null)
                    _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// Set after any server reply to Confirm or Undo, error outcomes included. It becomes the
        /// popup's result, so the caller can tell whether data may have changed.
        /// </summary>
        public bool UpdateData { get; private set; } = false;

        public ICommand CancelCommand => new Command(async () =>
        {
            await Exit();
        });

        public ICommand SelectPrinterCommand =>
            new Command(async () =>
            {
                // The printer code binding is refreshed only when a printer was really selected.
                if (await App.SelectPrinter())
                {
                    OnPropertyChanged(nameof(SelectedPrinterCode));
                }
            });

        /// <summary>
        /// TrySetResult keeps only the first result. Exit, OnBackButtonPressed and OnDisappearing
        /// can each call this on one close, and the calls after the first have no effect.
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
        public ICommand PrintCommand =>
            new Command(async () =>
            {
                Message = null;
                // With no default printer the user is told and asked to pick one. Printing stops
                // if that selection returns false.
                if (PrintManager.Instance.DefaultPrinter == null)
                {
                    await App.PopUpMsg("Selezionare una stampante di default!");
                    if (!await App.SelectPrinter())
                        return;
                }

                // The user picks which supports to print from the row's quantities and label
                // count. NONE means the dialog was dismissed, so nothing is printed.
                EN_PRINT_SUP_CHOICE choice = await App.PopUpPrintSupporti(TravelRow.QtaSup, TotLabels);
                if (choice != EN_PRINT_SUP_CHOICE.NONE)
                {
                    await PrintLabels(choice);
                }
            });

        public ICommand StopLoadingCommand => new Command(() =>
        {
            RemoteDataManager.Instance.DismissAll();
        });

        private TravelRowViewModel _TravelRow = null;
        public TravelRowViewModel TravelRow
        {
            get => _TravelRow;
            private set
            {
                _TravelRow = value;
                OnPropertyChanged();
            }
        }

        private string _Header = null;
        public string Header
        {
            get => _Header;
            set
            {
                _Header = value;
                OnPropertyChanged();
            }
        }
        private string _Message = null;
        public string Message
        {
            get => _Message;
            set
            {
                _Message = value;
                OnPropertyChanged();
            }
        }
        private string _MessageColor = "#00FFFFFF";
        public string MessageColor
        {
            get => _MessageColor;
            set
            {
                _MessageColor = value;
                OnPropertyChanged();
            }
        }

        private string _OpeButtonText = null;
        public string OpeButtonText
        {
            get => _OpeButtonText;
            set
            {
                _OpeButtonText = value;
                OnPropertyChanged();
            }
        }
        private string _Label1ToConf = null;
        public string Label1ToConf
        {
            get => _Label1ToConf;
            set
            {
                _Label1ToConf = value;
                OnPropertyChanged();
            }
        }
        private string _Label2ToConf = null;
        public string Label2ToConf
        {
            get => _Label2ToConf;
            set
            {
                _Label2ToConf = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Joins the two entry parts with a dot, for example "A" and "7" give "A.7". When both are
        /// null the result is just ".", which is not whitespace.
        /// </summary>
        private string LabelToConf => Label1ToConf + "." + Label2ToConf;

        private bool _OpeButtonVisible = true;
        public bool OpeButtonVisible
        {
            get => _OpeButtonVisible;
            set
            {
                _OpeButtonVisible = value;
                OnPropertyChanged();
            }
        }
        private bool _PrintButtonVisible = false;
        public bool PrintButtonVisible
        {
            get => _PrintButtonVisible;
            set
            {
                _PrintButtonVisible = value;
                OnPropertyChanged();
            }
        }
        private bool _ConfLabelVisible = false;
        public bool ConfLabelVisible
        {
            get => _ConfLabelVisible;
            set
            {
                _ConfLabelVisible = value;
                OnPropertyChanged();
            }
        }
        private Color _OpeButtonColor = Color.Transparent;
        public Color OpeButtonColor
        {
            get => _OpeButtonColor;
            set { _OpeButtonColor = value; OnPropertyChanged(); }
        }
        private string _HeaderBackGround = "#00FFFFFF";
        public string HeaderBackGround
        {
            get
            {
                return _HeaderBackGround;
            }
            set
            {
                _HeaderBackGround = value;
                OnPropertyChanged();
            }
        }
        public string SelectedPrinterCode
        {
            get
            {
                return PrintManager.Instance.DefaultPrinter?.Code;
            }
        }

        /// <summary>
        /// These three are computed from TravelRow and have no change notifications of their own,
        /// which is why Refresh raises them by hand. Without a row they give 0, 0 and false.
        /// </summary>
        public int TotLabels => TravelRow == null ? 0 : TravelRow.TotLabels;
        public int DoneLabels => TravelRow == null ? 0 : TravelRow.TotDoneLabels;
        public bool ShowLabels => TravelRow != null && TravelRow.TotLabels > 0;

        public PopUpRowOpe(TravelRowViewModel travelRow, TravelViewModel travel)
        {
            try
            {
                Initialized = true;
                InitializeComponent();
                CloseWhenBackgroundIsClicked = true;
                // Both messages carry a document id as a string. Only ids that match this row's
                // document trigger a reload, and the reload is posted to the main thread because
                // it updates bound properties.
                MessagingCenter.Subscribe<string>(
                    this,
                    "DOCCONFIRMED",
                    (iddoc) =>
                    {
                        if (iddoc == TravelRow.IDDocumento.ToString())
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ReloadData();
                            });
                        }
                    });
                MessagingCenter.Subscribe<string>(
                    this,
                    "LABELCONFIRMED",
                    (iddoc) =>
                    {
                        if (iddoc == TravelRow.IDDocumento.ToString())
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ReloadData();
                            });
                        }
                    });

                // BindingContext is set to the page itself, so the XAML binds straight to these
                // properties. Refresh then sets up the buttons for the row's starting state.
                TravelRow = travelRow;
                BindingContext = this;
                Refresh();

            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
        }

        private void Refresh()
        {
            try
            {
                OnPropertyChanged(nameof(TotLabels));
                OnPropertyChanged(nameof(DoneLabels));
                OnPropertyChanged(nameof(ShowLabels));
                // For DACON the text depends on label progress. With 10 labels and 7 done the
                // button reads "FORZA CONFERMA". With 0 labels, or 10 of 10 done, it reads
                // "CONFERMA".
                switch (TravelRow.RowState)
                {
                    case EN_TRAVELROW_STATE.DACON:
                        if (TravelRow.TotLabels > 0 && TravelRow.TotDoneLabels != TravelRow.TotLabels)
                            OpeButtonText = "FORZA CONFERMA";
                        else
                            OpeButtonText = "CONFERMA";
                        OpeButtonVisible = true;
                        OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);
                        PrintButtonVisible = true;
                        ConfLabelVisible = true;
                        break;
                    case EN_TRAVELROW_STATE.CON:
                        OpeButtonText = "ANNULLA CONFERMA";
                        OpeButtonVisible = true;
                        OpeButtonColor = Color.FromHex(ColorUtility.UndoHex);
                        PrintButtonVisible = true;
                        ConfLabelVisible = false;
                        break;
                    // Every other state only allows printing.
                    default:
                        // This branch leaves OpeButtonText and OpeButtonColor as they were, which
                        // is harmless because the button is hidden.
                        PrintButtonVisible = true;
                        OpeButtonVisible = false;
                        ConfLabelVisible = false;
                        break;

                }
                // The lock check comes after the switch so it wins over every state. A locked row
                // can still print but can neither confirm nor undo.
                if (TravelRow.IsLocked)
                {
                    OpeButtonVisible = false;
                    ConfLabelVisible = false;
                }
            }
            catch(Exception e) { Console.WriteLine(e.ToString()); }
        }

        private void ShowError(string message)
        {
            Message = message;
            MessageColor = "#FF0000";
        }

        private void ShowOk(string message)
        {
            Message = message;
            MessageColor = "#000000";
        }

        private void Clear()
        {
            Header = "AZIONE";
            HeaderBackGround = "";
            Message = null;
        }

        public async Task Confirm()
        {
            // The network check runs before IsBusy is set, so an offline tap shows only the
            // message.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                IsBusy = true;
                Outcome<ConfirmDocModelResponse, DataException> res = await RemoteDataManager.Instance.DocDataService.ConfirmDoc(TravelRow.IDDocumento, TravelRow.ArrDep);
                UpdateData = true;
                // A success with no element counts as an error. Canceled requests show nothing,
                // and other errors are tracked and shown with "(2)". Exceptions thrown by the call
                // are shown with "(3)".
                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null)
                        {
                            ShowError("Errore!");
                        }
                        else
                        {
                            ShowOk("Confermato!");
                            // The buttons are hidden right away. The Refresh at the end of
                            // ReloadData then shows them again as the reloaded state allows.
                            OpeButtonVisible = false;
                            ConfLabelVisible = false;
                            ReloadData();
                        }
                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(res.Error);
                            ShowError("Errore conferma (2). " + res.Error?.Message);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ShowError("Errore conferma (3). " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        public async Task Undo()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            // This question is asked only when there is a network connection, and declining leaves
            // everything unchanged.
            if (!await App.PopUpAskMsg("Annullare la conferma?"))
                return;
            try
            {
                IsBusy = true;
                Outcome<UndoDocModelResponse, DataException> res = await RemoteDataManager.Instance.DocDataService.UndoDoc(TravelRow.IDDocumento, TravelRow.ArrDep);
                UpdateData = true;
                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null)
                        {
                            ShowError("Errore!");
                        }
                        else
                        {
                            // The in-memory labels are cleared first. LabelsManager then resets
                            // the label state for this reference, the current warehouse's deposit
                            // and the converted arrival or departure value.
                            TravelRow.Labels.ForEach(l => l.State = EN_LABEL_STATE.NULL);
                            await LabelsManager.Instance.ResetLabelState(TravelRow.IDRifEtichetta, SessionManager.Instance.CurrentMag.IDDeposito, TravelRow.ArrDep.GetRenveviaARRDEP());
                            // ReloadData is async void, so it returns at its first await. The
                            // message and hidden buttons below are set while the reload is still
                            // running, and its closing Refresh can change the buttons again.
                            ReloadData();
                            ShowOk("Annullato!");
                            OpeButtonVisible = false;
                            ConfLabelVisible = false;
                        }
                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(res.Error);
                            ShowError("Errore annullamento (2). " + res.Error?.Message);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ShowError("Errore annullamento. " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the placeholder values for one label in the print template. If any step throws,
        /// the error is tracked and the entries added so far are still returned.
        /// </summary>
        private Dictionary<string, object> GetDataForLabel(TravelRowViewModel travelRow, LabelModel lbl)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            try
            {
                dict.Add("BARCODE", lbl.IDLabel);
                dict.Add("IDRIF", lbl.IDRif);
                dict.Add("IDRIF3", lbl.IDRif3);
                dict.Add("IDRIF2", lbl.IDRif2);

                // Long texts are split in two at 40 characters. A 55-character value puts its
                // first 40 characters in the first key and the other 15 in the "2" key. A value of
                // 40 characters or fewer, or null, goes whole into the first key and "" into the
                // second.
                int maxLen = 40;
                string desFinale = travelRow.DestinazioneFinaleOut;
                if (maxLen > 0 && desFinale != null && desFinale.Length > maxLen)
                {
                    dict.Add("DESFINALE", desFinale.Substring(0, maxLen));
                    dict.Add("DESFINALE2", desFinale.Substring(maxLen));
                }
                else
                {
                    dict.Add("DESFINALE", desFinale);
                    dict.Add("DESFINALE2", "");
                }
                string carInizale = travelRow.OrigineInizialeOut;
                if (maxLen > 0 && carInizale != null && carInizale.Length > maxLen)
                {
                    dict.Add("CARINIZIALE", carInizale.Substring(0, maxLen));
                    dict.Add("CARINIZIALE2", carInizale.Substring(maxLen));
                }
                else
                {
                    dict.Add("CARINIZIALE", carInizale);
                    dict.Add("CARINIZIALE2", "");
                }
                string cliente = travelRow.ClienteOut;
                if (maxLen > 0 && cliente != null && cliente.Length > maxLen)
                {
                    dict.Add("CLIENTE", cliente.Substring(0, maxLen));
                    dict.Add("CLIENTE2", cliente.Substring(maxLen));
                }
                else
                {
                    dict.Add("CLIENTE", cliente);
                    dict.Add("CLIENTE2", "");
                }
                dict.Add("SUPPORTI", travelRow.QtaSup?.OutSupporti);
                dict.Add("SUPPORTO", lbl.SupType == EN_SUP_TYPE.NULL ? "" : lbl.SupType.ToString());
                int totSups = travelRow.QtaSup.TotSupporti;
                // With COLLILABEL_ALL false, all colli count as one support. For example, 12
                // supports with 5 colli give 12 - 5 + 1 = 8. With no colli, or 0 colli, the total
                // is left as it is.
                if (App.COLLILABEL_ALL == false)
                {
                    if (travelRow.QtaSup.Colli != null && travelRow.QtaSup.Colli > 0)
                    {
                        totSups = totSups - (int)travelRow.QtaSup.Colli.Value + 1;
                    }
                }
                dict.Add("TOTSUPPORTI", totSups.ToString());
                dict.Add("NSUPPORTO", lbl.n1?.ToString());


                string car = travelRow.CitOrigine;
                if (maxLen > 0 && car != null && car.Length > maxLen)
                {
                    dict.Add("CAR", car.Substring(0, maxLen));
                    dict.Add("CAR2", car.Substring(maxLen));
                }
                else
                {
                    dict.Add("CAR", car);
                    dict.Add("CAR2", "");
                }
                string scar = travelRow.CitDestinazione;
                if (maxLen > 0 && scar != null && scar.Length > maxLen)
                {
                    dict.Add("SCAR", scar.Substring(0, maxLen));
                    dict.Add("SCAR2", scar.Substring(maxLen));
                }
                else
                {
                    dict.Add("SCAR", scar);
                    dict.Add("SCAR2", "");
                }
                dict.Add("DATASCA", travelRow.DataScaricoOut);
                dict.Add("DATACAR", travelRow.DataCaricoOut);
                string des = travelRow?.DestinazioneOut;
                if (maxLen > 0 && des != null && des.Length > maxLen)
                {
                    dict.Add("DES", des.Substring(0, maxLen));
                    dict.Add("DES2", des.Substring(maxLen));
                }
                else
                {
                    dict.Add("DES", des);
                    dict.Add("DES2", "");
                }
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
            return dict;
        }
        public async Task LOC_PrintLabels(TravelRowViewModel travelRow, EN_PRINT_SUP_CHOICE choice)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                Message = null;
                IsBusy = true;
                LabelsManager LBL = LabelsManager.Instance;
                PrintManager PRT = PrintManager.Instance;

                // Copies the row's quantities into the label service's type, mapping PalletEUR to
                // Euro and Pallet to Pedane.
                QtaSupporti qtaSup = new QtaSupporti()
                {
                    Colli = TravelRow.QtaSup.Colli,
                    Euro = TravelRow.QtaSup.PalletEUR,
                    Pedane = TravelRow.QtaSup.Pallet,
                    Peso = TravelRow.QtaSup.Peso,
                    Roll = TravelRow.QtaSup.Roll,
                    StBins = TravelRow.QtaSup.StBins,
                };

                // Labels are created on the server for the chosen supports before anything is
                // printed. If this call fails, the error is shown.
                Outcome<AddLabelsModelResponse, DataException> retLbl = await LBL.AddLabels(TravelRow.IDRifEtichetta, qtaSup, choice);
                if (retLbl.Event == OutcomeEvents.success)
                {
                    // The template is requested for the TRV model and the default printer's label
                    // type. That printer has to be set by now, and PrintCommand asks for one
                    // beforehand.
                    Outcome<GetLabelTemplateModelResponse, DataException> retTempl = await LBL.GetLabelTemplate(EN_ETI_MODEL.TRV, PRT.DefaultPrinter.EtiType.GetRenveviaEtiType());
                    if (retTempl.Event == OutcomeEvents.success)
                    {
                        // An empty server template falls back to the built-in ZPL default for this
                        // label type, or to null if there is none for it.
                        if (string.IsNullOrWhiteSpace(retTempl.Element.Template))
                        {
                            string t = Const.Default_Trv_templates_ZPL.ContainsKey(PRT.DefaultPrinter.EtiType) ? Const.Default_Trv_templates_ZPL[PRT.DefaultPrinter.EtiType] : null;
                            retTempl.Element.Template = t;
                        }
                        // With no usable template nothing is printed and no error is shown.
                        // ReloadData still runs because the labels were already created on the
                        // server.
                        if (!string.IsNullOrWhiteSpace(retTempl.Element.Template))
                        {
                            List<Dictionary<string, object>> dataLst = new List<Dictionary<string, object>>();
                            // One field map is built for each label the server created, in the
                            // order it returned them.
                            foreach (LabelModel lbl in retLbl.Element.Labels)
                            {
                                Dictionary<string, object> tmp = GetDataForLabel(travelRow, lbl);

                                dataLst.Add(tmp);
                            }
                            Outcome<bool, Exception> retPrnt = await PRT.PrintData(dataLst, retTempl.Element.Template);

                            if (retPrnt.Event == OutcomeEvents.error)
                            {
                                var e = retPrnt.Error;
                                string msg = "Impossibile stampare! \r\n";
                                // The exact type is compared, so only a plain SocketException adds
                                // the "printer unreachable" text. Any other error gets only the
                                // first line.
                                if (e.GetType() == typeof(System.Net.Sockets.SocketException))
                                {
                                    msg += "Stampante non raggiungibile";
                                }
                                await App.PopUpErrMsg(msg);
                            }
                        }
                        // The reload runs whether printing worked or not, so the page shows the
                        // label states the server now holds.
                        ReloadData();
                    }
                    else ShowError("Errore stampa. " + retTempl.Error?.Message);
                }
                else ShowError("Errore stampa. " + retLbl.Error?.Message);
            }
            catch (Exception e)
            {
                ShowError("Errore stampa. " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Static, so it is shared by every popup instance. A call that finds it set returns
        /// without fetching anything.
        /// </summary>
        static bool reloading = false;
        public async void ReloadData()
        {
            try
            {
                if (reloading)
                {
                    return;
                }
                reloading = true;

                // The labels are fetched only when the document state was read. They replace
                // TravelRow.Labels only when that call succeeds and returns a list, with each
                // state converted to the app's label state.
                Outcome<StatoDocModelResponse, DataException> retStDoc = await RemoteDataManager.Instance.DocDataService.GetStatoDocumento(TravelRow.IDDocumento, TravelRow.ArrDep);
                if (retStDoc.Event == OutcomeEvents.success)
                {
                    TravelRow.RowState = retStDoc.Element.TrvDocState;
                    var labStates = await LabelsManager.Instance.GetLabels(TravelRow.IDRifEtichetta, TravelRow.ArrDep.GetRenveviaARRDEP());
                    if (labStates.Event == OutcomeEvents.success && labStates.Element.Labels != null)
                    {
                        var l = new List<LabelStateModel>();
                        foreach (var lbl in labStates.Element.Labels)
                        {
                            l.Add(new LabelStateModel() { IDLabel = lbl.IDLabel, IDRif = lbl.IDRif, State = lbl.State.GetImsLblState() });
                        }
                        TravelRow.Labels = l;
                    }
                }
                // Refresh runs even when the document fetch failed, so the buttons match whatever
                // state the row holds.
                Refresh();
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
            finally
            {
                reloading = false;
            }
        }

        public async Task PrintLabels(EN_PRINT_SUP_CHOICE choice)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }
            try
            {
                Message = null;
                IsBusy = true;
                var DataS = RemoteDataManager.Instance.DocDataService;


                // LOC_PrintLabels checks the network and sets and clears IsBusy itself, so the
                // busy flag goes off when it finishes.
                await LOC_PrintLabels(TravelRow, choice);

            }
            catch (Exception e)
            {
                ShowError("Errore stampa. " + e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ConfirmLabel(string idLabel, EN_ARRDEP arrdep, long idDocumento)
        {
            // Locked rows ignore label confirmation without any message.
            if (TravelRow.IsLocked)
            {
                return;
            }
            // The label must be one of the row's loaded labels. When no labels are loaded, the
            // check fails and "Etichetta non valida!" is shown.
            if (TravelRow.Labels?.Select(l => l.IDLabel).Contains(idLabel) == true)
            {
                var retCon = await ConfirmManager.Instance.ConfirmLabel(idLabel, arrdep, idDocumento, true);
                if (retCon.Event == OutcomeEvents.success)
                {
                    // The label was confirmed but the document was not, so the user is asked to
                    // retry. The page is reloaded in both success cases.
                    if (retCon.Element == EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED)
                    {
                        await App.PopUpErrMsg("Problema nella conferma, riprovare!");
                    }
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

        protected override void OnAppearing()
        {
            // Paired with the removal in OnDisappearing, so the printer handler is attached only
            // while the popup is on screen.
            BarcodeManager.Instance.EvPrinterSet += Instance_EvPrinterSet;
            base.OnAppearing();
        }

        /// <summary>
        /// Reloads the row without using any of the received data.
        /// </summary>
        private void Instance_EvDataReceived(string data, bool isTypePrefixed, string dataUnTyped)
        {
            ReloadData();
        }

        private void Instance_EvPrinterSet(string printerCode)
        {
            OnPropertyChanged(nameof(SelectedPrinterCode));
        }

        protected override void OnDisappearing()
        {
            // Both message subscriptions made in the constructor are removed here, so a closed
            // popup no longer reloads.
            BarcodeManager.Instance.EvPrinterSet -= Instance_EvPrinterSet;
            Initialized = false;
            MessagingCenter.Unsubscribe<string>(this, "DOCCONFIRMED");
            MessagingCenter.Unsubscribe<string>(this, "LABELCONFIRMED");
            // However the popup closes (a tap outside it too), its result is given, so the trip
            // is reloaded.
            SetResult(UpdateData);
            base.OnDisappearing();
        }

        private async void OpeButton_Clicked(object sender, EventArgs e)
        {
            Message = null;
            switch (TravelRow.RowState)
            {
                case EN_TRAVELROW_STATE.DACON:
                    // Same condition as in Refresh. Incomplete labels ask a stronger question
                    // before confirming. States other than DACON and CON do nothing.
                    if (TravelRow.TotLabels > 0 && TravelRow.TotLabels != TravelRow.TotDoneLabels)
                    {
                        if (await App.PopUpAskMsg("La merce non è stata confermata tutta, continuare lo stesso?", true) == false)
                            return;
                    }
                    else
                    {
                        if (await App.PopUpAskMsg("Confermare tutti i supporti?") == false)
                            return;
                    }
                    // Confirm checks the network only after the question has been answered.
                    await Confirm();
                    break;
                case EN_TRAVELROW_STATE.CON:
                    // Undo asks its own confirmation question, so none is asked here.
                    await Undo();
                    break;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The result is given before the base class handles the back press.
            SetResult(UpdateData);
            return base.OnBackButtonPressed();
        }

        private async Task Exit()
        {
            // The popup is removed with animation before the result is given. OnDisappearing also
            // gives it, and only the first call counts.
            await Navigation.PopPopupAsync(true);
            SetResult(UpdateData);
        }

        private void ConfLabelButton_Clicked(object sender, EventArgs e)
        {
            // Only the whitespace check guards this call, and "." passes it, so empty entries are
            // left to the lookup in ConfirmLabel.
            if (!string.IsNullOrWhiteSpace(LabelToConf))
                ConfirmLabel(LabelToConf, TravelRow.ArrDep, TravelRow.IDDocumento);
        }
    }
}

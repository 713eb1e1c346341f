/*
 * Binds a travel page to a presenter that both loads travel data and handles user actions,
 * exposing commands, tab colours and travel data for XAML binding. The constructor creates one
 * TravelPresenter, passing itself as the view, and keeps it under two interfaces: one holds the
 * current Travel, the other receives load, confirm and navigation requests. Load and reload
 * methods forward a key and the ArrDep mode to the presenter, while Refresh re-raises change
 * notices so bindings pick up new data and the current tab. Which tab is showing is kept only in
 * the four colour properties.
 */
using System;
using System.Collections.Generic;
using IMSCoreLib;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Linq;

namespace IMSClient
{
    public class TravelPageViewBinder : BaseViewModel, ITravelView
    {
        private TravelPage _currentPage;
        /// <summary>
        /// Both presenter fields point to the same TravelPresenter instance created in the
        /// constructor.
        /// </summary>
        private ITravelDataPresenter _dataPresenter;
        private ITravelInputActionPresenter _presenter;
        public ICommand SettingsCommand { get; private set; }
        public ICommand ReloadCommand { get; private set; }
        public ICommand ToDoCommand { get; private set; }
        public ICommand DoneCommand { get; private set; }
        /// <summary>
        /// Each read builds a new Command, and running it hands back-navigation to the presenter.
        /// </summary>
        public ICommand CancelCommand { get => new Command(() => { GoBack(); }); }
        public ICommand DocInfoTappedCommand { get => new Command(() => { DocDettVisible = !DocDettVisible; }); }
        public ICommand SelectPrinterCommand
        {
            // The change notice for SelectedPrinterCode is raised only when App.SelectPrinter
            // returns true.
            get => new Command(async () => { if (await App.SelectPrinter()) { OnPropertyChanged(nameof(SelectedPrinterCode)); } });
        }
        Color _ToDoBackground = Color.Black;
        Color _ToDoForeground = Color.White;
        Color _DoneBackground = Color.White;
        Color _DoneForeground = Color.Black;
        /// <summary>
        /// Starts as the page's mode and is overwritten by every ExecuteLoadTravel call; both
        /// confirm methods pass it on.
        /// </summary>
        EN_ARRDEP ArrDep;
        bool _MovsAreRefreshing;
        bool _DocDettVisible = true;
        ImageSource _DocTypeImgSource;
        public TravelRowViewModel SelectedTravelRow { get; set; }
        /// <summary>
        /// Null when no row is selected or the row has no Labels list; otherwise the row's label
        /// IDs in order.
        /// </summary>
        public List<string> CurrentLabels => SelectedTravelRow?.Labels?.Select(l => l.IDLabel).ToList();

        public TravelPageViewBinder(TravelPage currentPage, long idViaggio) : base()
        {
            _currentPage = currentPage;
            var travelPresenter = new TravelPresenter(this);
            _presenter = travelPresenter;
            _dataPresenter = travelPresenter;

            //ActionCommands
            ReloadCommand = new Command(ReloadTravel);
            ToDoCommand = new Command(() => { showToDo(); });
            DoneCommand = new Command(() => { showDone(); });
            this.ArrDep = currentPage.ArrDep;
            // An id of zero or less requests nothing here, so a later load call is needed.
            if (idViaggio > 0)
            {
                ExecuteLoadTravel(idViaggio, this.ArrDep);
            }
        }

        public TravelPage CurrentPage => _currentPage;
        /// <summary>
        /// The value is stored in the presenter; setting it also raises the change notice.
        /// </summary>
        public TravelViewModel Travel { get => _dataPresenter.Travel; set { _dataPresenter.Travel = value; OnPropertyChanged(nameof(Travel)); } }
        public List<string> AllTravelLabels
        {
            get
            {
                // Flattens the label IDs of every row and keeps duplicates, so rows labelled A,B
                // and B give [A, B, B]; rows with null Labels are skipped, and a null Travel or
                // Rows gives an empty list.
                List<string> lbs = new List<string>();
                if (Travel != null && Travel.Rows != null)
                {
                    Travel.Rows.ForEach(d =>
                    {
                        if (d.Labels != null)
                        {
                            d.Labels.ForEach(l => { lbs.Add(l.IDLabel); });
                        }
                    });
                }
                return lbs;
            }
        }
        public Color ToDoBackground { get => _ToDoBackground; set { _ToDoBackground = value; OnPropertyChanged(nameof(ToDoBackground)); } }
        public Color ToDoForeground { get => _ToDoForeground; set { _ToDoForeground = value; OnPropertyChanged(nameof(ToDoForeground)); } }
        public Color DoneBackground { get => _DoneBackground; set { _DoneBackground = value; OnPropertyChanged(nameof(DoneBackground)); } }
        public Color DoneForeground { get => _DoneForeground; set { _DoneForeground = value; OnPropertyChanged(nameof(DoneForeground)); } }
        public bool showingToDo { get { return ToDoForeground == Color.White; } }
        private void showToDo()
        {
            ToDoBackground = Color.Black; ToDoForeground = Color.White;
            DoneBackground = Color.White; DoneForeground = Color.Black;
        }
        private void showDone()
        {
            ToDoBackground = Color.White; ToDoForeground = Color.Black;
            DoneBackground = Color.Black; DoneForeground = Color.White;
        }
        public string SelectedPrinterCode => Managers.PrintManager.Instance.DefaultPrinter?.Code;
        public bool MovsAreRefreshing { get => _MovsAreRefreshing; set { _MovsAreRefreshing = value; OnPropertyChanged(nameof(MovsAreRefreshing)); } }
        public bool DocDettVisible { get => _DocDettVisible; set { _DocDettVisible = value; OnPropertyChanged(nameof(DocDettVisible)); } }
        public ImageSource DocTypeImgSource { get => _DocTypeImgSource; set { _DocTypeImgSource = value; OnPropertyChanged(nameof(DocTypeImgSource)); } }
        public void Refresh()
        {
            // Re-applies the colours of the current tab, which re-raises their change notices
            // without switching tabs.
            if (showingToDo)
            {
                showToDo();
            }
            else
            {
                showDone();
            }
            // With no Travel the title ends after the prefix, because concatenating null adds an
            // empty string.
            CurrentPage.Title = "Viaggio: " + Travel?.IDViaggio;
            OnPropertyChanged(nameof(Travel));
            OnPropertyChanged("Doc");
            OnPropertyChanged("ToDoButtonText");
            OnPropertyChanged("DoneButtonText");
            MovsAreRefreshing = false;
        }
        public void GoBack()
        {
            _presenter.ActionGoBack();
        }
        public void ReloadTravel()
        {
            // The flag is cleared first, and nothing is requested when no travel is loaded.
            MovsAreRefreshing = false;
            if (Travel != null)
            {
                // Uses the page's mode rather than the ArrDep field that ExecuteLoadTravel may
                // have changed.
                _presenter.ActionGetTravel(Travel.IDViaggio, _currentPage.ArrDep);
            }
        }
        public void ExecuteLoadTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            // The title shows the requested id before the presenter answers.
            CurrentPage.Title = "Viaggio: " + idViaggio;
            _presenter.ActionGetTravel(idViaggio, arrDep);

        }
        /// <summary>
        /// Like the string overload below, this records the mode and forwards to the matching
        /// presenter call without changing the title.
        /// </summary>
        public void ExecuteLoadTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            _presenter.ActionGetTravel(idDettViaggio, onlyDett, arrDep);
        }
        public void ExecuteLoadTravel(string label, bool onlyDett, EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            _presenter.ActionGetTravel(label, onlyDett, arrDep);
        }
        public void ExecuteGoToRowConfirmPage(TravelRowViewModel travelRow)
        {
            _presenter.ActionGoToRowConfirmPage(travelRow);
        }
        public async void ExecuteConfirmLabelAndDoc(string label)
        {
            try
            {
                // A missing or empty travel gives an error popup and error sound, then stops.
                if (Travel == null || Travel.Rows == null || Travel.Rows.Count == 0)
                {
                    await App.PopUpErrMsg("Niente da confermare!");
                    App.PlayError();
                    return;
                }
                // First row that holds the label; if none does, row is null, the state test fails
                // and only the notification plays.
                var row = Travel.Rows.FirstOrDefault(d => d.ContainLabel(label));
                // Confirms only on an open trip and a row still in DACON state; anything
                // already confirmed or closed just plays a notification.
                if (Travel.State != EN_TRAVEL_STATE.BLO && row?.RowState == EN_TRAVELROW_STATE.DACON)
                {
                    _presenter.ActionConfirmLabelAndDoc(label, ArrDep);
                }
                else
                {
                    App.PlayNotification();
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
        public async void ExecuteConfirmLabel(string label)
        {
            // Unlike ExecuteConfirmLabelAndDoc, there is no error sound, row-state check or
            // exception handling, and any label is forwarded.
            if (Travel == null || Travel.Rows == null || Travel.Rows.Count == 0)
            {
                await App.PopUpErrMsg("Niente da confermare!");
            }
            else
            {
                _presenter.ActionConfirmLabel(label, ArrDep);
            }
        }
    }
}

/*
 * Binds the arrivals/departures page to a presenter. Commands and date changes ask for the
 * arrivals or departures of the chosen day. The presenter fills ArrDep and calls Refresh, and
 * ApplyFilter copies the matching rows into ArrDepToShow for the list. The mode and the last date
 * are static, so a page that is built again reopens on the same day. The filter state lives in
 * three check flags, a trip id and the search text, and a static key string remembers the last
 * filter applied.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using IMSClient;
using IMSCoreLib;
using IMSCoreLib.Models;
using IMSCoreLib.ModelsReq;

using IMSClient.Managers;

using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;

namespace IMSClient
{
    public class ArrDepPageViewBinder : BaseViewModel, IArrDepView
    {
        /// <summary>
        /// Static, so every instance shares the selected mode and it survives a rebuilt page.
        /// ExecuteLoadArrPar(EN_ARRDEP) writes it, and Refresh reads it to pick which counter to
        /// update.
        /// </summary>
        public static EN_ARRDEP CurArrDepMode = EN_ARRDEP.ARR;
        /// <summary>
        /// The last date seen by the DateRif setter. It is null only until the first instance sets
        /// DateRif, which lets the constructor set the date without triggering a load.
        /// </summary>
        public static DateTime? DateRifOld = null;

        ArrDepPage _currentPage = null;
        /// <summary>
        /// _dataPresenter and _presenter are the same ArrDepPresenter object seen through two
        /// interfaces. ArrDep reads and writes its list through _dataPresenter.
        /// </summary>
        IArrDepDataPresenter _dataPresenter = null;
        IArrDepInputActionPresenter _presenter = null;

        public ICommand SettingsCommand { get; private set; } = null;
        public ICommand ChangeViewCommand { get; private set; } = null;
        public ICommand ToDoCommand { get; private set; } = null;
        public ICommand DoneCommand { get; private set; } = null;
        public ICommand DateCommand { get; private set; } = null;
        public ICommand CancelCommand { get { return new Command(() => { GoBack(); }); } }
        public ICommand ReloadCommand { get; private set; } = null;
        /// <summary>
        /// Stepping the date goes through the DateRif setter, which reloads the list for the new
        /// day.
        /// </summary>
        public ICommand DayBackCommand { get { return new Command(() => { DateRif = DateRif.AddDays(-1); }); } }
        public ICommand DayForwardCommand { get { return new Command(() => { DateRif = DateRif.AddDays(1); }); } }
        public string CurrentDateOut { get { return DateRif.ToString("dd/MM/yy"); } }

        DateTime _DateRif;
        public DateTime DateRif
        {
            get { return _DateRif; }
            // Reloads only when the new date differs from DateRifOld and DateRifOld is set. For
            // example, with DateRifOld at day D, DayForwardCommand sets D+1, the values differ and
            // the current mode is reloaded, then DateRifOld becomes D+1. Setting the same date
            // again only raises the notifications.
            set
            {
                _DateRif = value;
                OnPropertyChanged("DateRif");
                OnPropertyChanged("CurrentDateOut");
                if (value != DateRifOld && DateRifOld != null)
                    ExecuteLoadArrPar();
                DateRifOld = value;
            }
        }

        string _ArrCounter = "ARRIVI (?)";
        public string ArrCounter
        {
            get { return _ArrCounter; }
            set { _ArrCounter = value; OnPropertyChanged("ArrCounter"); }
        }

        string _DepCounter = "PARTENZE (?)";
        public string DepCounter
        {
            get { return _DepCounter; }
            set { _DepCounter = value; OnPropertyChanged("DepCounter"); }
        }

        ObservableCollection<TravelDocHeadModel> _ArrDepToShow;
        public ObservableCollection<TravelDocHeadModel> ArrDepToShow
        {
            get { return _ArrDepToShow; }
            set { _ArrDepToShow = value; OnPropertyChanged("ArrDepToShow"); }
        }

        /// <summary>
        /// The full, unfiltered list held by the presenter. ArrDepToShow is the visible list, and
        /// it is this same instance when no filter is active.
        /// </summary>
        public ObservableCollection<TravelDocHeadModel> ArrDep
        {
            get { return _dataPresenter.ArrDep; }
            set { _dataPresenter.ArrDep = value; OnPropertyChanged("ArrDep"); }
        }

        bool _MovsAreRefreshing = false;
        public bool MovsAreRefreshing
        {
            get { return _MovsAreRefreshing; }
            set
            {
                _MovsAreRefreshing = value; OnPropertyChanged("MovsAreRefreshing");
            }
        }
        string _IDViaggioToFilter = null;
        public string IDViaggioToFilter
        {
            get { return _IDViaggioToFilter; }
            set { _IDViaggioToFilter = value; OnPropertyChanged("IDViaggioToFilter"); }
        }

        bool _ChkDocEnd = true;
        public bool ChkDocEnd
        {
            get { return _ChkDocEnd; }
            set { _ChkDocEnd = value; OnPropertyChanged("ChkDocEnd"); }
        }
        bool _ChkDocLock = true;
        public bool ChkDocLock
        {
            get { return _ChkDocLock; }
            set { _ChkDocLock = value; OnPropertyChanged("ChkDocLock"); }
        }
        bool _ChkDocToDo = true;
        public bool ChkDocToDo
        {
            get { return _ChkDocToDo; }
            set { _ChkDocToDo = value; OnPropertyChanged("ChkDocToDo"); }
        }

        public bool EmptyMessageVisible { get { return !ListVisible; } }

        bool _ListVisible = true;
        public bool ListVisible
        {
            get { return _ListVisible; }
            set
            {
                _ListVisible = value;
                OnPropertyChanged("ListVisible");
                OnPropertyChanged("EmptyMessageVisible");
            }
        }

        Color _ToDoBackground = Color.Black;
        public Color ToDoBackground
        {
            get { return _ToDoBackground; }
            set { _ToDoBackground = value; OnPropertyChanged("ToDoBackground"); }
        }

        Color _ToDoForeground = Color.White;
        public Color ToDoForeground
        {
            get { return _ToDoForeground; }
            set { _ToDoForeground = value; OnPropertyChanged("ToDoForeground"); }
        }

        Color _DoneBackground = Color.White;
        public Color DoneBackground
        {
            get { return _DoneBackground; }
            set { _DoneBackground = value; OnPropertyChanged("DoneBackground"); }
        }

        Color _DoneForeground = Color.Gray;
        public Color DoneForeground
        {
            get { return _DoneForeground; }
            set { _DoneForeground = value; OnPropertyChanged("DoneForeground"); }
        }

        public string ToDoButtonText { get { return "ARRIVI"; } }
        public string DoneButtonText { get { return "PARTENZE"; } }

        public string Mag { get { return SessionManager.Instance.CurrentMag?.Description; } }

        string _SearchText;
        public string SearchText
        {
            get { return _SearchText; }
            set { _SearchText = value; OnPropertyChanged("SearchText"); }
        }

        public ArrDepPageViewBinder(ArrDepPage currentPage)
        {
            _currentPage = currentPage;

            var presenter = new ArrDepPresenter(this);

            _presenter = presenter;
            _dataPresenter = presenter;

            // On the first instance DateRifOld is null, so the date starts at today. Later
            // instances reuse the last date, and since it equals DateRifOld the setter does not
            // load. In both cases the only load is the explicit call at the end of the
            // constructor.
            DateRif = (DateRifOld == null) ? DateTime.Today : (DateTime)DateRifOld;

            SettingsCommand = new Command(GoToSettingsPage);
            ReloadCommand = new Command(ExecuteLoadArrPar);
            ToDoCommand = new Command(() => { showArrivals(); });
            DoneCommand = new Command(() => { showDepartures(); });
            DateCommand = new Command(() => { (_currentPage).OpenDatePicker(); });
            oldfilter = ChkDocEnd.ToString() + ChkDocLock.ToString() + ChkDocToDo.ToString() + IDViaggioToFilter;
            // Always starts in arrivals mode, even if CurArrDepMode was left at departures by an
            // earlier instance.
            ExecuteLoadArrPar(EN_ARRDEP.ARR);
        }

        public ArrDepPage CurrentPage { get { return _currentPage; } }

        /// <summary>
        /// Records the date as DateRifOld, rebuilds the visible list and updates only the current
        /// mode's counter, so the other tab keeps its last text. Any exception goes to
        /// App.TrackError and skips the remaining steps.
        /// </summary>
        public void Refresh()
        {
            try
            {
                DateRifOld = DateRif;
                ApplyFilter(true);

                OnPropertyChanged("Mag");

                ListVisible = ArrDepToShow != null && ArrDepToShow.Count > 0;
                // Counts ArrDep rather than ArrDepToShow, so the tab shows the day's total
                // regardless of filters. A null list counts as 0.
                string count = (ArrDep == null) ? "0" : ArrDep.Count().ToString();
                if (CurArrDepMode == EN_ARRDEP.ARR)
                    ArrCounter = $"ARRIVI ({count})";
                else
                    DepCounter = $"PARTENZE ({count})";
                MovsAreRefreshing = false;
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
        }

        /// <summary>
        /// Puts every filter input back to its default, so ApplyFilter then shows ArrDep
        /// unfiltered.
        /// </summary>
        public void ClearFilter()
        {
            ChkDocEnd = true;
            ChkDocLock = true;
            ChkDocToDo = true;
            IDViaggioToFilter = null;
            SearchText = null;
            ApplyFilter(true);
        }

        /// <summary>
        /// Static key of the last applied filter. It concatenates the three flags as "True"/"False"
        /// text with the trip id and the search text; a null string adds nothing.
        /// </summary>
        static string oldfilter = null;

        /// <summary>
        /// Reloads arrivals and highlights the arrivals button in black. showDepartures mirrors
        /// this for departures.
        /// </summary>
        void showArrivals()
        {
            ExecuteLoadArrPar(EN_ARRDEP.ARR);
            ToDoBackground = Color.Black;
            ToDoForeground = Color.White;
            DoneBackground = Color.White;
            DoneForeground = Color.Gray;
        }
        void showDepartures()
        {
            ExecuteLoadArrPar(EN_ARRDEP.DEP);
            ToDoBackground = Color.White;
            ToDoForeground = Color.Gray;
            DoneBackground = Color.Black;
            DoneForeground = Color.White;
        }

        /// <summary>
        /// Any navigation exception is caught and ignored, so this async void method does not
        /// throw.
        /// </summary>
        public async void GoBack()
        {
            try
            {
                await Shell.Current.GoToAsync("HomePage", App.ANIMATE_NAV);
            }
            catch { }
        }

        public void GoToSettingsPage()
        {
            this._presenter.GoToSettingsPage();
        }

        public void ExecuteLoadArrPar()
        {
            MovsAreRefreshing = false;
            ExecuteLoadArrPar(CurArrDepMode);
        }
        /// <summary>
        /// Stores the mode before the request, so Refresh updates the matching counter when the
        /// result comes back. The date is sent in the form returned by ToDBInt.
        /// </summary>
        public void ExecuteLoadArrPar(EN_ARRDEP arrdep)
        {
            CurArrDepMode = arrdep;
            CurrentPage.Title = (CurArrDepMode == EN_ARRDEP.ARR) ? "Arrivi" : "Partenze";
            if (arrdep == EN_ARRDEP.ARR)
                _presenter.ActionGetArrivals(DateRif.ToDBInt());
            else
                _presenter.ActionGetDepartures(DateRif.ToDBInt());
        }

        /// <summary>
        /// force defaults to true, and Refresh and ClearFilter both pass true. The key comparison
        /// only skips the rebuild when a caller passes false and the key is unchanged.
        /// </summary>
        public void ApplyFilter(bool force = true)
        {
            var filterKey = ChkDocEnd.ToString() + ChkDocLock.ToString() + ChkDocToDo.ToString() + IDViaggioToFilter + SearchText;
            // With every state selected and no trip id or search text, the full list is shown
            // directly, with no copy.
            if (ChkDocEnd && ChkDocLock && ChkDocToDo && string.IsNullOrWhiteSpace(IDViaggioToFilter) && string.IsNullOrWhiteSpace(SearchText))
            {
                ArrDepToShow = ArrDep;
                // Recorded here too, so setting the same filter again later rebuilds the list.
                oldfilter = filterKey;
                return;
            }

            if (force || filterKey != oldfilter)
            {
                // Only a value above zero applies the trip filter below.
                long id = IDViaggioToFilter.ToLong();
                List<EN_TRAVEL_STATE> states = new List<EN_TRAVEL_STATE>();
                if (ChkDocEnd)
                    states.Add(EN_TRAVEL_STATE.CON);
                if (ChkDocLock)
                    states.Add(EN_TRAVEL_STATE.BLO);
                // The to-do check covers two states, DACON and PRO. For example, ChkDocEnd off
                // with the other two on gives BLO, DACON and PRO.
                if (ChkDocToDo)
                {
                    states.Add(EN_TRAVEL_STATE.DACON);
                    states.Add(EN_TRAVEL_STATE.PRO);
                }

                var filtered = ArrDep.Where(t => states.Contains(t.State));
                if (id > 0)
                    filtered = filtered.Where(t => (t.IDViaggio == id));
                // Search matches a case-insensitive substring of either Targa or Autista.
                if (!string.IsNullOrWhiteSpace(SearchText))
                    filtered = filtered.Where(t => (t.Targa.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0) || (t.Autista.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0));

                // The query runs once, here, into a new collection. Later changes to ArrDep don't
                // show until the filter is applied again.
                ArrDepToShow = new ObservableCollection<TravelDocHeadModel>(filtered);
            }

            // Example: ChkDocEnd off, the other flags on, trip id "12" and no search text give
            // "FalseTrueTrue12".
            oldfilter = ChkDocEnd.ToString() + ChkDocLock.ToString() + ChkDocToDo.ToString() + IDViaggioToFilter + SearchText;

        }

        public void ExecuteGoToTravelPage(long idViaggio)
        {
            _presenter.ActionGoToTravel(idViaggio, CurArrDepMode);
        }

        public void ExecuteGoToTravelPageByLabel(string label)
        {
            _presenter.ActionGoToTravelPageByLabel(label);
        }
    }
}

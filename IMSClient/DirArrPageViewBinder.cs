/*
 * View model for a page that lists arrivals for one date. It creates a DirArrPresenter over
 * itself, which serves both as the target of actions such as loading arrivals or opening a detail
 * and as the holder of the loaded DirArr collection. A load starts in the constructor, from
 * ReloadCommand, or when DateRif moves away from the last loaded date. Loaded rows reach the page
 * only through Refresh, which copies into DirArrToShow the rows that ChkDocEnd and ChkDocToDo
 * keep. The static DateRifOld is shared by every instance, so a new page opens on the last loaded
 * date instead of today.
 */
using System;

using IMSClient;

using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


using IMSCoreLib;
using IMSCoreLib.Models;

namespace IMSClient
{
    public class DirArrPageViewBinder : BaseViewModel, IDirArrView
    {
        private DirArrPage _currentPage;
        private IDirArrDataPresenter _dataPresenter;
        private IDirArrInputActionPresenter _presenter;
        private DateTime _DateRif;
        /// <summary>
        /// This is static, so it survives the page being recreated. It stays null until the first
        /// Refresh and is then the reference date that DateRif compares against.
        /// </summary>
        public static DateTime? DateRifOld = null;
        private ObservableCollection<ManDocHeadModel> _DirArrToShow;
        private bool _MovsAreRefreshing;
        private string _IDViaggioToFilter;
        public ICommand SettingsCommand { get; private set; }
        public ICommand ChangeViewCommand { get; private set; }
        public ICommand ToDoCommand { get; private set; }
        public ICommand ReloadCommand { get; private set; }
        public ICommand DoneCommand { get; private set; }
        public ICommand DateCommand { get; private set; }
        /// <summary>
        /// The expression body builds a new Command each time the property is read.
        /// </summary>
        public ICommand CancelCommand => new Command(() =>
        {
            GoBack();
        });

        /// <summary>
        /// Day, month and two-digit year. The DateRif setter raises this property as well, so the
        /// shown text follows the date.
        /// </summary>
        public string CurrentDateOut => DateRif.ToString("dd/MM/yy");
        public DateTime DateRif
        {
            get
            {
                return _DateRif;
            }
            set
            {

                _DateRif = value;
                OnPropertyChanged("DateRif");
                OnPropertyChanged("CurrentDateOut");

                // This does not fire in the constructor, because there DateRif is set either while
                // DateRifOld is null or to DateRifOld's own value; the explicit load at the end of
                // the constructor covers that case. The comparison against the nullable is lifted,
                // so a null DateRifOld never counts as a change.
                if (DateRif != DateRifOld && DateRifOld != null)
                    ExecuteLoadArrPar();

            }
        }

        public bool EmptyMessageVisible => !ListVisible;

        private bool _ListVisible = true;
        /// <summary>
        /// The setter also raises EmptyMessageVisible, because that property is derived from this
        /// one and has no setter of its own.
        /// </summary>
        public bool ListVisible { get { return _ListVisible; } set { _ListVisible = value; OnPropertyChanged("ListVisible"); OnPropertyChanged("EmptyMessageVisible"); } }

        public DirArrPageViewBinder(DirArrPage currentPage)
        {
            this._currentPage = currentPage;

            // One object fills both roles, so the DirArr reads and writes below reach the same
            // instance that the load fills.
            var presenter = new DirArrPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;

            // If an earlier page has loaded a date, the new page starts there; otherwise it starts
            // today.
            DateRif = DateRifOld != null ? DateRifOld.Value : DateTime.Today;

            SettingsCommand = new Command(GoToSettingsPage);
            ReloadCommand = new Command(ExecuteLoadArrPar);
            DateCommand = new Command(() => { _currentPage.OpenDatePicker(); });

            ExecuteLoadArrPar();
        }

        public DirArrPage CurrentPage => _currentPage;
        public ObservableCollection<ManDocHeadModel> DirArrToShow
        {
            get { return _DirArrToShow; }
            set
            {
                _DirArrToShow = value;
                OnPropertyChanged("DirArrToShow");
            }
        }
        /// <summary>
        /// There is no backing field: the collection lives in the presenter, and this property only
        /// forwards to it and raises the change.
        /// </summary>
        public ObservableCollection<ManDocHeadModel> DirArr
        {
            get { return _dataPresenter.DirArr; }
            set
            {
                _dataPresenter.DirArr = value; OnPropertyChanged("DirArr");
            }
        }


        /// <summary>
        /// Null when SessionManager has no CurrentMag.
        /// </summary>
        public string Mag => SessionManager.Instance.CurrentMag?.Description;
        public bool MovsAreRefreshing
        {
            get { return _MovsAreRefreshing; }
            set
            {
                _MovsAreRefreshing = value;
                OnPropertyChanged("MovsAreRefreshing");
            }
        }

        public string IDViaggioToFilter
        {
            get
            {
                return _IDViaggioToFilter;
            }
            set
            {
                _IDViaggioToFilter = value;
                OnPropertyChanged("IDViaggioToFilter");
            }
        }

        private bool _ChkDocEnd = true;
        public bool ChkDocEnd
        {
            get
            {
                return _ChkDocEnd;
            }
            set
            {
                _ChkDocEnd = value;
                OnPropertyChanged("ChkDocEnd");
            }
        }

        private bool _ChkDocLock = true;
        public bool ChkDocLock
        {
            get
            {
                return _ChkDocLock;
            }
            set
            {
                _ChkDocLock = value;
                OnPropertyChanged("ChkDocLock");
            }
        }

        private bool _ChkDocToDo = true;
        public bool ChkDocToDo
        {
            get
            {
                return _ChkDocToDo;
            }
            set
            {
                _ChkDocToDo = value;
                OnPropertyChanged("ChkDocToDo");
            }
        }



        /// <summary>
        /// Called when arrivals have loaded, and when the filter is applied. Records the loaded date
        /// first so later date changes are compared against it, then publishes the clients the
        /// filter keeps (Completati: none left to confirm; Da Fare: some) and toggles the empty
        /// message.
        /// </summary>
        public void Refresh()
        {
            DateRifOld = DateRif;
            // Rows with DataDiff 0 are kept only if ChkDocEnd is set, and all other rows only if
            // ChkDocToDo is set. For example, with both set every row is kept, and with both
            // cleared the list is empty. A new collection is built each time, so DirArr itself is
            // never filtered.
            DirArrToShow = DirArr == null ? null : new ObservableCollection<ManDocHeadModel>(DirArr.Where(m => m.DataDiff == 0 ? ChkDocEnd : ChkDocToDo));
            OnPropertyChanged("ChangeListButtonText");
            // A null list and an empty list both hide the list and show the empty message.
            ListVisible = DirArrToShow != null && DirArrToShow.Count > 0;
            MovsAreRefreshing = false;
        }

        public async void GoBack()
        {
            await Shell.Current.GoToAsync($"HomePage", IMSClient.App.ANIMATE_NAV);
        }
        public void GoToSettingsPage()
        {
            _presenter.GoToSettingsPage();
        }


        public void ExecuteLoadArrPar()
        {
            MovsAreRefreshing = false;
            // The date is sent in its ToDBInt form. Results come back through the presenter
            // calling into this view, not as a return value.
            _presenter.ActionGetArrivals(DateRif.ToDBInt());
        }

        public void ExecuteGoToPiatDetail(int idMandante)
        {
            // The detail is opened for the current DateRif together with the given idMandante.
            _presenter.ActionGoToPiatDetail(DateRif.ToDBInt(), idMandante);
        }

        public void ExecuteGoToPiatDetailByLabel(string label)
        {
            _presenter.ActionGoToPiatDetailByLabel(label);
        }
    }
}

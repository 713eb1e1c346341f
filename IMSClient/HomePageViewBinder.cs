/*
 * Binds the home page to its presenter and to app-wide session, printer and battery state. The
 * constructor builds one HomePresenter and keeps it under two interfaces, then wires each command
 * either to a presenter call or to an App helper. Most displayed values have no backing field and
 * are read straight from SessionManager, PrintManager or Xamarin.Essentials, so the page only sees
 * a new value when a change notification is raised for it, as Refresh and the printer command do.
 * Navigation commands dim their button briefly, then send the user to the login page when nobody
 * is logged in.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IMSClient.Managers;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using IMSCoreLib.Models;
using IMSClient.Helpers;

namespace IMSClient
{
    public class HomePageViewBinder : BaseViewModel, IHomeView
    {
        #region private
        /// <summary>
        /// Kept so IsBusy and the title can be pushed straight onto the page.
        /// </summary>
        private HomePage _currentPage;
        /// <summary>
        /// Same object as _presenter, held through its data-side interface.
        /// </summary>
        private IHomeDataPresenter _dataPresenter;
        private IHomeInputActionPresenter _presenter;
        /// <summary>
        /// Document counts start as null and stay null until a value is assigned; each setter below
        /// raises its own change notification.
        /// </summary>
        private int? _NDocsChk;
        private int? _NDocsAll;
        private int? _NDocsPick;
        private int? _NActsStk;
        #endregion

        #region Commands
        public ICommand LogoutCommand { get; private set; }
        public ICommand ArrParCommand { get; private set; }
        public ICommand DirArrCommand { get; private set; }
        public ICommand InfoCommand { get; private set; }
        public ICommand SelectPrinterCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand ChangeMagCommand { get; private set; }
        #endregion

        /// <summary>
        /// Every button starts fully opaque; a tap dims it to 0.3 for about 300 ms.
        /// </summary>
        double _InvButtonOpacity = 1.0;
        double _PickButtonOpacity = 1.0;
        double _RifButtonOpacity = 1.0;
        double _ChekinButtonOpacity = 1.0;
        double _ArrDirButtonOpacity = 1.0;
        double _InfoButtonOpacity = 1.0;

        public HomePageViewBinder(HomePage currentPage)
        {
            _currentPage = currentPage;
            // The presenter gets this binder as its view, so a single instance serves both the
            // input and the data roles.
            var presenter = new HomePresenter(this);
            this._presenter = presenter;
            _dataPresenter = presenter;
            LogoutCommand = new Command(Logout);
            SettingsCommand = new Command(GoToSettingsPage);
            // The button is dimmed before navigating; the dimming is fire-and-forget and does not
            // delay the navigation.
            ArrParCommand = new Command(() =>
            {
                changeChkInOpacity();
                GoToArrParPage();
            });
            DirArrCommand = new Command(() =>
            {
                changeDirArrOpacity();
                GoToDirArrPage();
            });

            // The view refreshes only when SelectMag reports true, so the store-bound values are
            // re-read after a new store is chosen.
            ChangeMagCommand = new Command(async () =>
             {
                 if (await App.SelectMag())
                     Refresh();
             });

            InfoCommand = new Command(async () =>
            {
                changeInfoOpacity();
                await App.OpenScanPage(false);
            });

            // SelectedPrinterCode is computed and has no field, so it is re-announced here for the
            // page to read the new default printer.
            SelectPrinterCommand = new Command(async () => { if (await App.SelectPrinter()) OnPropertyChanged(nameof(SelectedPrinterCode)); });

            _currentPage.Title = SessionManager.Instance.UserDataOut;

        }

        #region Properties
        /// <summary>
        /// Write-only: the busy flag lives on the page itself.
        /// </summary>
        public bool IsBusy { set => _currentPage.IsBusy = value; }

        /// <summary>
        /// Joins the current date and time in the culture's short formats with " - " between them.
        /// </summary>
        private string DateTimeString()
        {
            return DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString();
        }

        public string UserName
        {
            get => SessionManager.Instance.Username;
        }

        public HomePage CurrentPage => _currentPage;

        public double InvButtonOpacity
        {
            get => _InvButtonOpacity;
            set
            {
                _InvButtonOpacity = value;
                OnPropertyChanged(nameof(InvButtonOpacity));
            }
        }

        public double PickButtonOpacity
        {
            get => _PickButtonOpacity;
            set
            {
                _PickButtonOpacity = value;
                OnPropertyChanged(nameof(PickButtonOpacity));
            }
        }

        public double RifButtonOpacity
        {
            get => _RifButtonOpacity;
            set
            {
                _RifButtonOpacity = value;
                OnPropertyChanged(nameof(RifButtonOpacity));
            }
        }

        public double ChekinButtonOpacity
        {
            get => _ChekinButtonOpacity;
            set
            {
                _ChekinButtonOpacity = value;
                OnPropertyChanged(nameof(ChekinButtonOpacity));
            }
        }

        public double ArrDirButtonOpacity
        {
            get => _ArrDirButtonOpacity;
            set
            {
                _ArrDirButtonOpacity = value;
                OnPropertyChanged(nameof(ArrDirButtonOpacity));
            }
        }

        public double InfoButtonOpacity
        {
            get => _InfoButtonOpacity;
            set
            {
                _InfoButtonOpacity = value;
                OnPropertyChanged(nameof(InfoButtonOpacity));
            }
        }

        public int? NDocsChk
        {
            get => _NDocsChk;
            set
            {
                _NDocsChk = value;
                OnPropertyChanged(nameof(NDocsChk));
            }
        }

        public int? NDocsAll
        {
            get => _NDocsAll;
            set
            {
                _NDocsAll = value;
                OnPropertyChanged(nameof(NDocsAll));
            }
        }

        public int? NDocsPick
        {
            get => _NDocsPick;
            set
            {
                _NDocsPick = value;
                OnPropertyChanged(nameof(NDocsPick));
            }
        }

        public int? NActsStk
        {
            get => _NActsStk;
            set
            {
                _NActsStk = value;
                OnPropertyChanged(nameof(NActsStk));
            }
        }

        public string SelectedPrinterCode
        {
            // Null when no default printer is set, because of the null-conditional access.
            get { return IMSClient.Managers.PrintManager.Instance.DefaultPrinter?.Code; }
        }

        public string CurrentMag
        {
            get { return SessionManager.Instance.CurrentMag?.Description; }
        }

        public bool MagSelected
        {
            // True once a store id is present in the session; a blank or whitespace id counts as
            // no store.
            get { return !string.IsNullOrWhiteSpace(SessionManager.IDDeposito); }
        }


        public string Version
        {
            // Example: version 1.2.3 with build 45 gives "1.2.3(45)".
            get { return AppInfo.Version.ToString() + "(" + AppInfo.BuildString + ")"; }
        }

        public string ChkHeader
        {
            get
            {
                return "ARRIVI/PARTENZE";
            }
        }

        public string DirArrHeader
        {
            get
            {
                return "ARRIVI DA CLIENTE IN PIAT.";
            }
        }

        public string AllHeader
        {
            get
            {
                return "UBICAZIONE";
            }
        }

        public string RifHeader
        {
            get
            {
                return "MAG - RIFORNIMENTI";
            }
        }

        public string PickHeader
        {
            get
            {
                return "PREPARAZIONE";
            }
        }

        public string InvHeader
        {
            get
            {
                return "INVENTARIO";
            }
        }

        public string ChargeLevel
        {

            get
            {
                try
                {
                    // The level is a fraction from 0 to 1 and the cast truncates, so 0.874 becomes
                    // 87.4 and then "87%". If reading it throws, the page shows "?".
                    return (int)(Battery.ChargeLevel * 100) + "%";
                }
                catch (Exception)
                {
                    return "?";
                }
            }
        }

        public String LoginButtonText
        {
            get
            {
                // Matches Logout below: the same button logs in or logs out depending on session
                // state.
                if (!SessionManager.Instance.IsUserLogged)
                    return "LOGIN";
                return " LOGOUT ";
            }
        }

        public bool IsUserLogged
        {
            get => SessionManager.Instance.IsUserLogged;
        }

        #endregion

        /// <summary>
        /// Re-raises notifications for the computed properties, since they have no fields whose
        /// setters could do it. The chained assignment calls each of the five opacity setters in
        /// turn, and each one raises its own notification.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged(nameof(SelectedPrinterCode));
            OnPropertyChanged(nameof(ChargeLevel));
            OnPropertyChanged(nameof(CurrentMag));
            OnPropertyChanged(nameof(MagSelected));
            InvButtonOpacity = PickButtonOpacity = RifButtonOpacity = ChekinButtonOpacity = ArrDirButtonOpacity = 1.0;
        }
        /// <summary>
        /// Handles both states: it logs out when a user is logged in, otherwise it opens the login
        /// page.
        /// </summary>
        public void Logout()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.Logout();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }

        /// <summary>
        /// Navigation is allowed only for a logged-in user; anyone else is sent to login.
        /// </summary>
        public void GoToArrParPage()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.GoToArrParPage();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }



        public void GoToDirArrPage()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.GoToDirArrPage();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }

        public void GetPrinter()
        {
            _presenter.ActionGetPrinter();
        }

        /// <summary>
        /// Asks the presenter for the store list only when it is missing or empty. The
        /// null-conditional check short-circuits, so the Count access never runs with null
        /// UserData.
        /// </summary>
        public void CheckMagList()
        {
            if (SessionManager.Instance.UserData?.MagList == null || SessionManager.Instance.UserData.MagList.Count == 0)
                _presenter.ActionGetMagList();
        }

        public void GoToSettingsPage()
        {
            _presenter.GoToSettingsPage();
        }

        /// <summary>
        /// async void so callers can fire it and carry on; the opacity goes back to 1 about 300 ms
        /// later, set on the main thread.
        /// </summary>
        private async void changeChkInOpacity()
        {
            ChekinButtonOpacity = 0.3;

            await Task.Run(() => { Task.Delay(300).ContinueWith(t => Device.BeginInvokeOnMainThread(() => ChekinButtonOpacity = 1)); });
        }

        /// <summary>
        /// Same dim-and-restore pattern as changeChkInOpacity, for the info button.
        /// </summary>
        private async void changeInfoOpacity()
        {
            InfoButtonOpacity = 0.3;
            await Task.Run(() => { Task.Delay(300).ContinueWith(t => Device.BeginInvokeOnMainThread(() => InfoButtonOpacity = 1)); });
        }

        /// <summary>
        /// Same dim-and-restore pattern, for the direct-arrival button.
        /// </summary>
        private async void changeDirArrOpacity()
        {
            ArrDirButtonOpacity = 0.3;

            await Task.Run(() => { Task.Delay(300).ContinueWith(t => Device.BeginInvokeOnMainThread(() => ArrDirButtonOpacity = 1)); });
        }

        /// <summary>
        /// Same dim-and-restore pattern, with the restore posted to the main thread.
        /// </summary>
        private async void changeInvOpacity()
        {
            InvButtonOpacity = 0.3;
            await Task.Run(() => { Task.Delay(300).ContinueWith(t => Device.BeginInvokeOnMainThread(() => InvButtonOpacity = 1)); });
        }

        private async void changePickOpacity()
        {
            PickButtonOpacity = 0.3;
            await Task.Run(() => { Task.Delay(300).ContinueWith(t => PickButtonOpacity = 1); });
        }

        private async void changeRifOpacity()
        {
            RifButtonOpacity = 0.3;
            await Task.Run(() => { Task.Delay(300).ContinueWith(t => RifButtonOpacity = 1); });
        }
    }
}

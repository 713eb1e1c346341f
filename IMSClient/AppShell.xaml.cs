/*
 * Sets up the app's Shell navigation. The constructor registers each page type under its class
 * name, shows the login item when no user is logged in, hides the tab bar and makes a tap close
 * the flyout. The menu handlers either log out or open login, or jump to settings.
 */
using IMSClient.Views;
using System;
using Xamarin.Forms;

namespace IMSClient
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();


            // Routes are keyed by class name, so GoToAsync strings built with nameof resolve to
            // these types.
            Routing.RegisterRoute(nameof(HomePage), typeof(HomePage));
            Routing.RegisterRoute(nameof(ArrDepPage), typeof(ArrDepPage));

            Routing.RegisterRoute(nameof(DirArrPage), typeof(DirArrPage));
            Routing.RegisterRoute(nameof(LoginPage), typeof(LoginPage));
            Routing.RegisterRoute(nameof(TravelPage), typeof(TravelPage));
            Routing.RegisterRoute(nameof(PiatDtlPage), typeof(PiatDtlPage));
            Routing.RegisterRoute(nameof(PopUpScanOpe), typeof(PopUpScanOpe));

            Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
            if (!SessionManager.Instance.IsUserLogged)
            {
                CurrentItem = ShcLogin;
            }
            Shell.SetTabBarIsVisible(this, false);

            TapFlyout.Command = new Command(() =>
            {
                Shell.Current.FlyoutIsPresented = false;
            });
        }

        private async void OnMenuItemClicked(object sender, EventArgs e)
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                App.Logout();
            }
            else
            {
                // ".." goes back one level before pushing LoginPage.
                await Shell.Current.GoToAsync("../LoginPage", App.ANIMATE_NAV);
            }
        }

        /// <summary>
        /// Menu Settings-Configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnMenuSettingsClicked(object sender, EventArgs e)
        {
            try
            {
                // The leading "//" makes this an absolute route, and any navigation exception is
                // caught and ignored.
                await AppShell.Current.GoToAsync($"//{nameof(SettingsPage)}", App.ANIMATE_NAV);
            }
            catch (Exception)
            {}
        }
    }
}

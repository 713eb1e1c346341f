/*
 * Carries out navigation and pop-ups for the home screen: Shell routes for the two arrival pages,
 * App.Logout for the login page, and App pop-ups for messages with a default text when the message
 * is null.
 */
using System;

using Xamarin.Forms;



using IMSClient;

namespace IMSClient
{
    public class HomeRouter : IHomeRouter
    {

        IHomeView _view;
        public HomeRouter(IHomeView view)
        {
            _view = view;
        }

        public async void ShowErrorMessage(string message = null)
        {
            await App.PopUpErrMsg(message == null ? "Errore. Riprovare." : message);
        }

        public async void ShowMessage(string message)
        {
            await App.PopUpMsg(message == null ? "Errore. Riprovare." : message);
        }

        public void GoToArrParPage()
        {
            // The leading // makes this an absolute Shell route, which replaces the navigation
            // stack instead of pushing onto it. The returned task is not awaited.
            Shell.Current.GoToAsync($"//ArrDepPage");
        }

        public void GoToDirArrPage()
        {
            Shell.Current.GoToAsync($"//DirArrPage");
        }

        public void GoToPickPage()
        {
        }

        public void GoToLoginPage()
        {
            IMSClient.App.Logout();
        }

        public void GoToSettingsPage()
        {
        }
    }
}

/*
 * Carries out navigation and popups for the arrivals screen. The detail page and going back use
 * Shell routes, and error and plain messages use the App popup helpers.
 */
using System;

using IMSClient;
using IMSCoreLib.Models;

namespace IMSClient
{
    public class DirArrRouter : IDirArrRouter
    {
        IDirArrView _view;

        public DirArrRouter(IDirArrView view)
        {
            _view = view;
        }

        public void GoToHomePage()
        {
            App.GoHome();
        }

        public async void GoToSettingsPage()
        {
        }

        public async void GoToPiatDetaill(int dateRif, int idMandante)
        {
            try
            {
                // Passes the date and client id as query parameters of the detail route;
                // navigation errors are tracked.
                await Xamarin.Forms.Shell.Current.GoToAsync($"/{PiatDtlPage.PiatDtlPageRoute}?DateRif={dateRif}&IDMandante={idMandante}");
            }
            catch (Exception e)
            {
                App.TrackError(e);
            }
        }

        public async void GoBack()
        {
            // ".." is Shell's relative route to the previous page.
            await Xamarin.Forms.Shell.Current.GoToAsync("..");
        }

        public async void ShowMessageError(string message)
        {
            await App.PopUpErrMsg(message);
        }
        public async void ShowMessage(string message)
        {
            await App.PopUpMsg(message);
        }
    }
}

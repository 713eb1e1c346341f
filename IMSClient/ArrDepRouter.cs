/*
 * Handles navigation and popups for the screen through Shell and the App helpers.
 */
using IMSCoreLib;
using System;
using System.Threading;
using Xamarin.Forms;

namespace IMSClient
{
    public class ArrDepRouter : IArrDepRouter
    {
        private IArrDepView _view;
        public ArrDepRouter(IArrDepView view)
        {
            _view = view;
        }

        public void GoToHomePage()
        {
            App.GoHome();
        }

        private static SemaphoreSlim navigationLock = new SemaphoreSlim(1, 1);
        public async void GoToSettingsPage()
        {
        }

        /// <summary>
        /// Builds a relative Shell route with query parameters; for example, id 42 and ARR give
        /// "/TravelPage?IDViaggio=42&amp;ArrDep=ARR", since string.Format writes the enum's name.
        /// </summary>
        public async void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            
            await Shell.Current.GoToAsync
                (string.Format("/{0}?IDViaggio={1}&ArrDep={2}",
                "TravelPage", idViaggio, arrDep));
        }

        public async void GoBack()
        {
            // ".." moves back one level in Shell navigation.
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Being async void, the caller continues without waiting for the popup to close.
        /// </summary>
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

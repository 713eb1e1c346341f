/*
 * Handles navigation for the travel page: replacing the root with the home page, going back,
 * showing error popups, and opening the row operation popup. GoToRowOpePage opens a PopUpRowOpe
 * only when PopUpRowOpe.Initialized is false, then waits for the popup's Result. It returns true
 * once that completes, and false when a popup is already open or an exception is thrown.
 */
namespace IMSClient
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;

    public class TravelRouter : ITravelRouter
    {
        private ITravelView _view;

        /// <summary>
        /// Static, so it is shared by all routers, but each constructor replaces it with a new
        /// semaphore.
        /// </summary>
        static SemaphoreSlim navigationLock;

        public TravelRouter(ITravelView view)
        {
            _view = view;
            navigationLock = new SemaphoreSlim(1, 1);
        }

        public void GoToHomePage()
        {
            var newPage = new NavigationPage(new HomePage());
            Application.Current.MainPage = newPage;
        }

        public void GoToSettingsPage()
        {

        }

        public async void GoBack()
        {
            await _view.CurrentPage.Navigation.PopAsync();
        }

        public async void ShowMessageError(string message)
        {
            await App.PopUpErrMsg(message);
        }

        public async Task<bool> GoToRowOpePage(TravelRowViewModel travelRow, TravelViewModel travel)
        {
            try {
                // The zero timeout returns at once and its result is not checked;
                // PopUpRowOpe.Initialized decides whether a new popup opens.
                await navigationLock.WaitAsync(0);
                if (PopUpRowOpe.Initialized) {
                    return false;
                }
                var rowOpePage = new PopUpRowOpe(travelRow, travel);
                navigationLock.Release();
                await PopupNavigation.Instance.PushAsync(rowOpePage, true);
                // The caller resumes only after the popup completes its Result task.
                await rowOpePage.Result;
                return true;
            }
            catch (Exception e) {
                // Released only if the throw came before the release above.
                if (navigationLock?.CurrentCount == 0)
                    navigationLock.Release();
                App.TrackError(e, nameof(GoToRowOpePage));
                return false;
            }
        }
    }
}

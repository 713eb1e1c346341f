/*
 * Handles navigation and messages for the detail screen: Shell back navigation, App error and info
 * popups, and the row confirmation popup. A static `SemaphoreSlim` guards creation of the popup
 * and is created anew by each router constructor. `GoToRowConfirmPage` pushes the popup and waits
 * until its `Result` completes. It then returns true, and the presenter reloads on that.
 */
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IMSClient
{
    public class PiatDtlRouter : IPiatDtlRouter
    {
        private IPiatDtlView _view;

        static SemaphoreSlim navigationLock;

        public PiatDtlRouter(IPiatDtlView view)
        {
            _view = view;
            navigationLock = new SemaphoreSlim(1, 1);
        }

        public void GoToHomePage()
        {
            App.GoHome();
        }
        public async void GoToSettingsPage()
        {
        }
        public async void GoBack()
        {
            await Shell.Current.GoToAsync("..");
        }

        public async void ShowMessageError(string message)
        {
            await App.PopUpErrMsg(message);
        }

        public async void ShowMessage(string message)
        {
            await App.PopUpMsg(message);
        }

        public async Task<bool> GoToRowConfirmPage(PiatDtlRowViewModel row, IEnumerable<string> availableLabels)
        {
            try
            {
                // With a zero timeout this call never waits; it returns at once whether or not the
                // semaphore was free.
                await navigationLock.WaitAsync(0);
                // While a popup of this type is initialized, no second one opens and the caller
                // gets false.
                if (PopUpPiatRowOpe.Initialized) return false;
                PopUpPiatRowOpe opePage = new PopUpPiatRowOpe(row, availableLabels);
                navigationLock?.Release();
                await PopupNavigation.Instance.PushAsync(opePage);
                // Returning true only after `Result` completes is what makes the presenter reload
                // once the popup is done.
                await opePage.Result;

                return true;
            }
            catch (System.Exception)
            {
                // Released only if the throw came before the release above.
                if (navigationLock?.CurrentCount == 0)
                    navigationLock.Release();
                // False also covers a failed push or a faulted `Result`, and the presenter skips
                // the reload in those cases.
                return false;
            }
        }
    }
}

/*
 * Base page tagged with an EN_PAGE value that awaits a Task<bool> while marking itself busy and,
 * unless asked otherwise, blocking navigation. RunTask clears both flags when the task ends and
 * returns its result, or false. Failures are either reported through App.TrackError or rethrown.
 */
using IMSClient.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Xamarin.Forms;

namespace IMSClient
{
    public interface IContentBasePage
    {
    }

    public class ContentBasePage : ContentPage, IContentBasePage
    {
        public bool CanNavigate { get; private set; }
        
        public EN_PAGE Page { get; private set; }

        public ContentBasePage(EN_PAGE page)
        {
            Page = page;
        }

        public async Task<bool> RunTask(
            Task<bool> task,
            bool handleException = true,
            bool lockNavigation = true,
            CancellationTokenSource token = null, [CallerMemberName] string caller = "")
        {
            // Cancellation is checked only here, before awaiting; a later request doesn't end the
            // wait.
            if (token != null && token.IsCancellationRequested)
                return false;

            Exception exception = null;
            bool ret = false;
            try
            {
                UpdateIsBusy(true, lockNavigation);
                ret = await task;
            }
            catch (TaskCanceledException) { /* Nothing to do */ }
            catch (AggregateException aExc)
            {
                Exception exc;
                // Follows InnerException down to the deepest one. An AggregateException wrapping
                // an HttpRequestException that wraps a WebException reports the WebException.
                for (exc = aExc.InnerException; exc.InnerException != null; exc = exc.InnerException) { }
                exception = exc;
            }
            catch (Exception exc)
            {
                exception = exc;
            }
            finally
            {
                // Cleared however the task ends: success, cancellation or error.
                UpdateIsBusy(false);
            }
            // Capture(...).Throw() rethrows with the original stack trace. A cancelled task
            // returns false without reaching either path.
            if (exception != null)
            {
                if (handleException)
                {
                    App.TrackError(exception);
                }
                else
                    ExceptionDispatchInfo.Capture(exception).Throw();
            }
            return ret;
        }

        private void UpdateIsBusy(bool isBusy, bool lockNavigation = true)
        {
            IsBusy = isBusy;
            // Navigation is locked only while busy with lockNavigation.
            CanNavigate = !(isBusy && lockNavigation);
        }
    }
}

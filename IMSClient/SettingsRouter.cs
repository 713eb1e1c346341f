/*
 * Handles navigation out of the settings screen: going home, downloading an application package
 * named after this app's package name, or opening the download index page in the browser.
 * UpdateApp needs both storage permissions. If either permission is still refused after a request,
 * or anything throws, it opens the index page instead of downloading.
 */
using IMSClient.Utilities.DependencyServices;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IMSClient
{
    public class SettingsRouter : ISettingsRouter
    {

        private ISettingsView _view;

        public SettingsRouter(ISettingsView view)
        {
            _view = view;
        }


        public void GoBack()
        {
            App.GoHome();
        }


        public async void UpdateApp()
        {
            string baseUrl = "https://www.downloads.example/";
            string indexUrl = "https://www.downloads.example/index_app.php";
            string url;
            try
            {
                var model = App.MANUFACTORER;
                // The file name is the package name plus .apk; a package name of a.b gives
                // a.b.apk, which is appended to the base address.
                url = AppInfo.PackageName + ".apk";
                indexUrl = $"https://www.downloads.example/index_app.php?app={AppInfo.PackageName}.apk";
                url = baseUrl + url;
                var statusR = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                var statusW = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                // Permissions are requested only when either check is not Granted, and write is
                // requested before read.
                if (statusR != PermissionStatus.Granted || statusW != PermissionStatus.Granted)
                {
                    var nStatusW = await Permissions.RequestAsync<Permissions.StorageWrite>();
                    var nStatusR = await Permissions.RequestAsync<Permissions.StorageRead>();
                    // If either permission is still refused, the index page for this package opens
                    // and no download starts.
                    if (nStatusR != PermissionStatus.Granted || nStatusW != PermissionStatus.Granted)
                    {
                        await Launcher.TryOpenAsync(new Uri(indexUrl));
                        return;
                    }
                }
                // The platform download service is resolved through DependencyService at the time
                // of the call.
                IDownloadAppService downloadService = DependencyService.Get<IDownloadAppService>();
                downloadService.DownloadApk(url);
            }
            catch (Exception ex)
            {
                // On failure the index page opens before the error is tracked; it includes the
                // package query only if that address was built before the exception.
                await Launcher.TryOpenAsync(new Uri(indexUrl));
                App.TrackError(ex);
            }
        }

        public async void OpenDownloadPage()
        {
            try
            {
                var manufactor = App.MANUFACTORER;
                // Opens the same package-specific index page that UpdateApp falls back to.
                await Launcher.TryOpenAsync(new Uri($"https://www.downloads.example/index_app.php?app={AppInfo.PackageName}.apk"));
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
    }
}

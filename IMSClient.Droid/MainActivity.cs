/*
 * Android entry activity for the Forms app. On creation it initialises the popup plugin and
 * Xamarin.Forms, then hands the activity to each platform service. It registers those services
 * with DependencyService and only then loads App. The back key goes through the popup plugin
 * first.
 */
using Android.App;
using Android.OS;
using IMSClient.Utilities.DependencyServices;
using Xamarin.Forms;

namespace IMSClient.Droid
{
    [Activity(Name = "com.companyname.imsclient.MainActivity", Label = "IMSClient", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Rg.Plugins.Popup.Popup.Init(this);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            BarcodeScanService.Init(this);
            BarcodeReaderService_OPT.Init(this);
            PlaySoundService.Init(this);
            NetworkService.Init(this);
            DownloadAppService.Init(this);
            IMSClient.BarcodeManager.Init(this);

            // Registered before LoadApplication, so code that runs while App starts can resolve
            // these through DependencyService.Get.
            DependencyService.Register<IPlaySoundService, PlaySoundService>();
            DependencyService.Register<INetworkService, NetworkService>();
            DependencyService.Register<IDownloadAppService, DownloadAppService>();
            DependencyService.Register<IBarcodeScanService, BarcodeScanService>();
            DependencyService.Register<IBarcodeReaderService_OPT, BarcodeReaderService_OPT>();

            LoadApplication(new App());
        }

        public override void OnBackPressed()
        {
            // The popup plugin closes the top popup if one is open, and otherwise calls
            // base.OnBackPressed.
            Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
        }
    }
}

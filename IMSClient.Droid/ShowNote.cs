using Android.App;
using Android.OS;

namespace IMSClient.Droid
{
    /// <summary>
    /// Started by DownloadApk: opens the address of the app's package it is given.
    /// </summary>
    [Activity(Name = "com.companyname.imsclient.ShowNote", Label = "Aggiornamento")]
    public class ShowNote : Activity
    {
        public const string UrlExtra = "url";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            new DownloadAppService().DownloadApk2(Intent.GetStringExtra(UrlExtra));
        }
    }
}

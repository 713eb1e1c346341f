/*
 * Hands an APK download or install off to another activity through intents, using the Activity
 * stored by the static Init, which must run before either public method is called.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IMSClient.Utilities.DependencyServices;
using Java.IO;
using Java.Lang;
using Java.Net;

namespace IMSClient.Droid
{
    public class DownloadAppService : IDownloadAppService
    {
        static Activity Context { get; set; }

        public static void Init(Activity context)
        {
            Context = context;
        }

        public void DownloadApk(string url)
        {
            // Opens the in-app ShowNote activity with the URL in its UrlExtra extra and leaves the
            // download to that activity; NewTask starts it in a new task.
            var localIntent = new Intent(Context, typeof(ShowNote));
            localIntent.PutExtra(ShowNote.UrlExtra, url);
            localIntent.AddFlags(ActivityFlags.NewTask);
            Context.StartActivity(localIntent);
        }

        public void DownloadApk2(string url)
        {
            var uri = Android.Net.Uri.Parse(url);

            var intent = new Intent(Intent.ActionView, uri);
            // SetDataAndType sets the data again together with the APK MIME type, so only apps
            // that open package archives match.
            intent.SetDataAndType(uri, "application/vnd.android.package-archive");

            try
            {
                Context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                // When no installed app handles the intent, a long toast reports it and the method
                // returns without retrying.
                Toast.MakeText(Context, "Errore download", ToastLength.Long).Show();
                return;
            }
        }

        private static void DownloadFile(string url, Java.IO.File outputFile)
        {
            try
            {
                BufferedInputStream inputStream = new BufferedInputStream(new URL(url).OpenStream());
                FileOutputStream fileOutputStream = new FileOutputStream(outputFile);

                byte[] dataBuffer = new byte[1024];
                int bytesRead;

                // Copies in 1024-byte chunks until Read returns -1 at end of stream; an
                // IOException at any point stops the copy silently and can leave a partial file.
                while ((bytesRead = inputStream.Read(dataBuffer, 0, 1024)) != -1)
                {
                    fileOutputStream.Write(dataBuffer, 0, bytesRead);
                }

                fileOutputStream.Close();
            }
            catch (IOException)
            {
            }
        }

        private static void installApp(Context mycontext)
        {
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionView);

            string folder = "file://" + Android.OS.Environment.ExternalStorageDirectory?.ToString() + "/download/yourapp.apk";
            intent.SetDataAndType(Android.Net.Uri.Parse(folder), "application/vnd.android.package-archive");

            mycontext.StartActivity(intent);
        }
    }
}

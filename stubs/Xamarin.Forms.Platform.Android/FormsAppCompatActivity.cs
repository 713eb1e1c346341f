// Stand-in for Xamarin.Forms' Android renderer: the activity that hosts a Forms application. It
// passes the activity's lifecycle to the application (start, sleep, resume) and the back key to
// the shown page, and puts the application on the text Screen.
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;
        bool asleep;

        protected override void OnCreate(Bundle savedInstanceState)
        {
        }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Screen.Current.Show(this, application);
        }

        protected override void OnStart()
        {
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            if (asleep)
            {
                asleep = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            asleep = true;
            application?.SendSleep();
        }

        /// <summary>The shown page handles the key first (a shell pops its page); else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }
    }
}

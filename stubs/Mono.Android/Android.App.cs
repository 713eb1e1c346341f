// Stand-in for Xamarin.Android's Mono.Android: Android.App. Application.Context is the process's
// context (settable by a launcher); Activity has the lifecycle virtuals, which the host drives
// through the public Perform* methods as Android's ActivityThread would.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;

namespace Android.App
{
    public class Application : Context
    {
        /// <summary>The application context; a plain Application until a launcher sets another.</summary>
        public static Context Context { get; set; } = new Application();
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        /// <summary>Android finishes the activity; here that is written to the host log.</summary>
        public virtual void OnBackPressed() => HostLog.Write($"activity: finish {GetType().FullName}");

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();

        /// <summary>For an explicit intent: creates the activity (parameterless ctor), sets its Intent and
        /// runs OnCreate(null), OnStart and OnResume.</summary>
        internal static void Launch(Intent intent)
        {
            var type = intent.ComponentType;
            if (!typeof(Activity).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                throw new ActivityNotFoundException($"Unable to find explicit activity class {type.FullName}");
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataMimeType { get; set; }
    }
}

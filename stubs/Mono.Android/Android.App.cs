// Stand-in for Xamarin.Android's Mono.Android: Android.App. Application.Context is the process's
// context (settable by a launcher); Activity has the lifecycle virtuals, which the host drives
// through the public Perform* methods as Android's ActivityThread would.
using System;
using Android.Content;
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

        /// <summary>Android finishes the activity; here that is written to the host log.</summary>
        public virtual void OnBackPressed() => HostLog.Write($"activity: finish {GetType().FullName}");

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();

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
        public bool MainLauncher { get; set; }
    }
}

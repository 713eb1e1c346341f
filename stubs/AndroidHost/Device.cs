// The launcher of IMSClient on this machine, doing Android's part: it sets the device up (maker,
// preferences), starts MainActivity as Android does (create, start, resume) on the app's main
// thread, and passes commands to the screen. Tests use Device in-process; Program reads the
// commands from standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using IMSClient.Droid;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public sealed class Device : IDisposable
    {
        readonly LogListener log = new LogListener();

        Device()
        {
            Trace.Listeners.Add(log);
        }

        /// <summary>Starts the app on a device of that maker with those preferences ("KEY=VALUE");
        /// dataDirectory is the app's private folder (its preferences), or the default one.</summary>
        public static Device Start(string manufacturer, IEnumerable<string> prefs, string dataDirectory = null)
        {
            if (dataDirectory != null)
                FileSystem.AppDataDirectory = dataDirectory;
            DeviceInfo.Manufacturer = manufacturer;
            foreach (var pref in prefs)
            {
                int eq = pref.IndexOf('=');
                if (eq <= 0)
                    throw new ArgumentException("--pref takes KEY=VALUE: " + pref);
                Preferences.Set(pref.Substring(0, eq), pref.Substring(eq + 1));
            }
            var device = new Device();
            var activity = new MainActivity();
            MainThread.Current.Send(_ =>
            {
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
            }, null);
            return device;
        }

        /// <summary>What the screen shows once the app has settled.</summary>
        public string Look() => Screen.Current.Look();

        /// <summary>Runs one command and returns what the screen then shows.</summary>
        public string Run(string command) => Screen.Current.Execute(command);

        /// <summary>The host log so far: what the device did (sounds, intents, toasts...).</summary>
        public string[] Log => log.Lines;

        /// <summary>Where the host log also goes (the launcher's console).</summary>
        public Action<string> Echo
        {
            set => log.Echo = value;
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(log);
        }

        sealed class LogListener : TraceListener
        {
            readonly List<string> lines = new List<string>();

            public Action<string> Echo { get; set; }

            public string[] Lines
            {
                get
                {
                    lock (lines)
                        return lines.ToArray();
                }
            }

            public override void Write(string message) => WriteLine(message);

            public override void WriteLine(string message)
            {
                lock (lines)
                    lines.Add(message);
                Echo?.Invoke(message);
            }
        }
    }
}

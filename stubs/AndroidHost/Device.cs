// The launcher of IMSClient on this machine, doing Android's part: it sets the device up (maker,
// preferences), starts MainActivity as Android does (create, start, resume) on the app's main
// thread, and passes commands to the screen. Tests use Device in-process; Program reads the
// commands from standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;
using IMSClient;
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
            Screen.Current.Commands["scan"] = Scan;
            var activity = new MainActivity();
            MainThread.Current.Send(_ =>
            {
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
            }, null);
            return device;
        }

        /// <summary>"CODE [SYMBOLOGY]": the device's scanner reads the code and hands it on as that
        /// maker's device does: Zebra's and Alps' wedge broadcast the intent of the app's scan profile,
        /// Honeywell's reader and Opticon's scanner service call the app's listener.</summary>
        static void Scan(string args)
        {
            string[] words = args.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                throw new ArgumentException("scan takes CODE [SYMBOLOGY]");
            string code = words[0], symbology = words.Length > 1 ? words[1] : null;
            switch (App.MANUFACTORER)
            {
                case EN_MANUFACTORER.ZEBRA:
                case EN_MANUFACTORER.ALPS:
                    if (BarcodeScanReceiver.IntentAction == null)
                        throw new InvalidOperationException("the scanner's wedge has no profile for the app");
                    var intent = new Intent(BarcodeScanReceiver.IntentAction);
                    if (!string.IsNullOrEmpty(BarcodeScanReceiver.IntentCategory))
                        intent.AddCategory(BarcodeScanReceiver.IntentCategory);
                    if (!string.IsNullOrEmpty(BarcodeScanReceiver.SOURCE_TAG))
                        intent.PutExtra(BarcodeScanReceiver.SOURCE_TAG, "scanner");
                    intent.PutExtra(BarcodeScanReceiver.DATA_STRING_TAG, code);
                    if (symbology != null)
                        intent.PutExtra(BarcodeScanReceiver.LABEL_TYPE_TAG, symbology);
                    Android.App.Application.Context.SendBroadcast(intent);
                    break;
                case EN_MANUFACTORER.HONEYWELL:
                    if (Honeywell.AIDC.CrossPlatform.BarcodeReader.Trigger(code, symbology ?? "Code128") == 0)
                        throw new InvalidOperationException("the scanner is not open");
                    break;
                case EN_MANUFACTORER.OPTICON:
                    if (Com.Extbcr.Scannersdk.ScannerDevice.Scan(code, symbology ?? "CODE128") == 0)
                        throw new InvalidOperationException("the scanner service has no listener");
                    break;
                default:
                    throw new InvalidOperationException("this device has no scanner that the app reads");
            }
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

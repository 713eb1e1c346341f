using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading.Tasks;
using ImsServer;
using Xunit;

// One app at a time: the app and the host log are per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IMSClient.Tests
{
    /// <summary>
    /// The app started through AndroidHost as on a device, in a load context of its own (a fresh
    /// process for its statics), driven through the screen's commands. With a server, ImsServer runs
    /// in-process on a free loopback port with the shipped data moved to today, and the app's
    /// preferences point at it.
    /// </summary>
    sealed class TestApp : IAsyncDisposable
    {
        static readonly string Today = DateTime.Today.ToString("yyyyMMdd");
        static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyyMMdd");

        readonly AssemblyLoadContext context = new AppLoadContext();
        readonly string folder = Directory.CreateTempSubdirectory("imsclient-test").FullName;
        object device;

        public ImsServerHost Server { get; private set; }

        /// <summary>What the screen shows after the last command.</summary>
        public string Screen { get; private set; }

        public string[] Log => (string[])Call("get_Log");

        public string AppData => Path.Combine(folder, "app");

        /// <summary>data, when given, edits the server's data (JSON text) before it starts.</summary>
        public static async Task<TestApp> StartAsync(string manufacturer = "Zebra Technologies", bool server = true, Func<string, string> data = null, params string[] prefs)
        {
            var app = new TestApp();
            var allPrefs = prefs.ToList();
            if (server)
            {
                string dataFile = Path.Combine(app.folder, "data.json");
                string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))
                    .Replace("20261215", Tomorrow).Replace("20261214", Today)
                    .Replace("\"port\": 9100", "\"port\": 0").Replace("\"port\": 9101", "\"port\": 0");
                File.WriteAllText(dataFile, data == null ? text : data(text));
                app.Server = await ImsServerHost.StartAsync(0, dataFile, Path.Combine(app.folder, "prints.zpl"));
                allPrefs.InsertRange(0, new[] { "BaseApi=" + app.Server.BaseApi, "ServerIP=127.0.0.1", "ServerPort=" + app.Server.Port });
            }
            var type = app.context.LoadFromAssemblyName(new AssemblyName("AndroidHost")).GetType("AndroidHost.Device");
            app.device = type.GetMethod("Start").Invoke(null, new object[] { manufacturer, allPrefs.ToArray(), app.AppData });
            app.Screen = (string)app.Call("Look");
            return app;
        }

        /// <summary>Runs the commands in turn; returns what the screen shows after the last. A
        /// command the screen refuses fails the test, unless it is the last.</summary>
        public string Run(params string[] commands)
        {
            for (int i = 0; i < commands.Length; i++)
            {
                Screen = (string)Call("Run", commands[i]);
                Assert.False(i < commands.Length - 1 && Screen.StartsWith("! "), $"{commands[i]}\n{Screen}");
            }
            return Screen;
        }

        /// <summary>Signs in through the login page; returns the screen after LOGIN.</summary>
        public string SignIn(string user = "mario", string password = "1234") =>
            Run("type user " + user, "type password " + password, "tap LOGIN");

        /// <summary>Started with the server, signed in as mario, depot 1 chosen: the home page.</summary>
        public static async Task<TestApp> AtHomeAsync(Func<string, string> data = null)
        {
            var app = await StartAsync(data: data);
            app.SignIn();
            app.Run("tap SELEZIONARE MAG", "answer 1");
            return app;
        }

        /// <summary>Another handheld's request: to the API server (the form field fromDevice), or
        /// with labelServer to the label server (JSON).</summary>
        public async Task OtherDeviceAsync(string json, bool labelServer = false)
        {
            using var http = new HttpClient();
            var content = labelServer
                ? (HttpContent)new StringContent(json, Encoding.UTF8, "application/json")
                : new FormUrlEncodedContent(new Dictionary<string, string> { ["fromDevice"] = json });
            (await http.PostAsync(labelServer ? $"http://127.0.0.1:{Server.Port}/" : Server.BaseApi + "/api.php", content)).EnsureSuccessStatusCode();
        }

        /// <summary>Calls a static method of the app on its main thread, as the app itself would.</summary>
        public object OnMainThread(string assembly, string type, string method, params object[] args)
        {
            var target = context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type).GetMethod(method);
            var mainThread = context.LoadFromAssemblyName(new AssemblyName("Xamarin.Forms.Platform.Android"))
                .GetType("Xamarin.Forms.Platform.Android.MainThread");
            var current = mainThread.GetProperty("Current").GetValue(null);
            object result = null;
            mainThread.GetMethod("Send").Invoke(current, new object[] { (System.Threading.SendOrPostCallback)(_ => result = target.Invoke(null, args)), null });
            return result;
        }

        object Call(string method, params object[] args) => device.GetType().GetMethod(method).Invoke(device, args);

        public async ValueTask DisposeAsync()
        {
            Call("Dispose");
            if (Server != null)
                await Server.DisposeAsync();
        }

        /// <summary>The app's own assemblies from the test's folder; the framework's are shared.</summary>
        sealed class AppLoadContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                if (name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.") || !File.Exists(path))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}

// Stand-in for Xamarin.Forms' Android renderer: Forms.Init installs the platform services that
// Xamarin.Forms needs (runtime platform "Android", a main thread with its message queue, timers, a
// device description, system resources). There is no native view; Screen shows the pages as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here, while the Android Forms.Init chooses Tablet or Phone
            // from the screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            Ticker.SetDefault(new AndroidTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The app's main thread: one thread running the posted work in order, with this as its
    /// synchronization context, as Android's main looper does.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int pending;
        int operations;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static MainThread Current { get; } = new MainThread();

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <summary>No work queued or running.</summary>
        public bool IsIdle => Volatile.Read(ref pending) == 0;

        /// <summary>The app's async void handlers started here and not finished: work still going on
        /// elsewhere, or waiting for the user.</summary>
        public int Operations => Volatile.Read(ref operations);

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    // A failing callback is logged and the loop goes on, while on Android an
                    // unhandled exception on the main thread ends the app.
                    Trace.WriteLine("crash: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
        }

        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Send(_ => result = func(), null);
            return result;
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainThread.Current.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is always Light, while the Android platform services read the theme from the
        /// device's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Current.Post(_ => action(), null);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every view measures 0 by 0 here, while the Android renderer measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return await client.GetStreamAsync(uri);
        }

        /// <summary>
        /// This throws here, while on Android it gives the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// This is only logged, while on Android it starts an activity that views the address.
        /// </summary>
        public void OpenUriAction(Uri uri) => Trace.WriteLine($"activity: open {uri}");

        public void QuitApplication() => Trace.WriteLine("activity: quit");

        /// <summary>The callback runs on the main thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }
    }

    /// <summary>A 720x1280 phone screen at density 2.</summary>
    class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    /// <summary>No frames are drawn, so animations end at once.</summary>
    class AndroidTicker : Ticker
    {
        protected override void DisableTimer() { }

        protected override void EnableTimer() { }

        public override bool SystemEnabled => false;
    }

    public class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// The dictionary is empty here, while the Android provider fills the Device.Styles keys
        /// (TitleStyle, BodyStyle and the rest), so styles based on them find nothing.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

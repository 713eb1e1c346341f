// Stand-in for Xamarin.Android's Mono.Android: Android.Content. Context keeps one registry of
// receivers for the whole process and delivers SendBroadcast to those whose IntentFilter matches;
// StartActivity creates an explicitly named Activity, or writes an implicit intent to the host log.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Net.Wifi;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string WifiService = "wifi";

        static readonly object gate = new object();
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers =
            new List<(BroadcastReceiver, IntentFilter, Context)>();
        static readonly WifiManager wifi = new WifiManager();

        public virtual string PackageName => "com.companyname.imsclient";

        /// <summary>"wifi" gives the WifiManager; any other name null, as for an unknown service.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name == WifiService ? wifi : null;

        /// <summary>Returns null: there are no sticky broadcasts.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver == null) return null;
            lock (gate) receivers.Add((receiver, filter ?? throw new ArgumentNullException(nameof(filter)), this));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (gate)
                if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }

        /// <summary>Calls OnReceive of every registration whose filter matches, at once on this thread
        /// (Android queues it to the main thread).</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> targets;
            lock (gate) targets = receivers.Where(r => r.Filter.Matches(intent)).ToList();
            HostLog.Write($"broadcast: {intent} ({targets.Count} receiver{(targets.Count == 1 ? "" : "s")})");
            foreach (var t in targets) t.Receiver.OnReceive(t.Context, intent);
        }

        public virtual void StartActivity(Intent intent)
        {
            HostLog.Write($"activity: {intent}");
            if (intent.ComponentType != null) Activity.Launch(intent);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        HashSet<string> categories;

        public Intent() { }

        public Intent(string action) => Action = action;

        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;

        /// <summary>An explicit intent for the component type (an Activity subclass).</summary>
        public Intent(Context packageContext, Type type) => ComponentType = type;

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => categories;
        internal Type ComponentType { get; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent AddCategory(string category) { (categories ??= new HashSet<string>()).Add(category); return this; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }

        /// <summary>Null when the extra is missing or not a string, as on Android.</summary>
        public string GetStringExtra(string name) => name != null && extras.TryGetValue(name, out var v) ? v as string : null;

        /// <summary>Like Android's: "Intent { act=... dat=... typ=... cat=[...] flg=0x... cmp=... (has extras) }".</summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (categories != null) parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.FullName);
            if (extras.Count > 0) parts.Add("(has extras)");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    /// <summary>Actions and categories; no data part, so it matches only intents without data or type.</summary>
    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        readonly List<string> categories = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action) => AddAction(action);

        public void AddAction(string action) => actions.Add(action ?? throw new ArgumentNullException(nameof(action)));

        public void AddCategory(string category) => categories.Add(category ?? throw new ArgumentNullException(nameof(category)));

        /// <summary>Android's rule: the intent's action is one of the filter's (an intent without an
        /// action reaches no registered receiver), every category of the intent is in the filter (an
        /// intent without categories passes), and the intent has no data and no type.</summary>
        internal bool Matches(Intent intent) =>
            intent.Action != null && actions.Contains(intent.Action)
            && (intent.Categories == null || intent.Categories.All(categories.Contains))
            && intent.Data == null && intent.Type == null;
    }
}

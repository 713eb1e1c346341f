// Stand-in for Xamarin.Android's Mono.Android: Android.Media. Nothing sounds; MediaPlayer.Start and
// Ringtone.Play write what would play to the host log ("sound: NAME", "ringtone: URI"), and a
// player's Completion follows its Start at once.
using System;
using Android.Content;
using Android.Util;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        readonly string sound;

        MediaPlayer(string sound) => this.sound = sound;

        public static MediaPlayer Create(Context context, int resid)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            return new MediaPlayer(RawName(resid));
        }

        public event EventHandler Completion;

        public void Start()
        {
            HostLog.Write("sound: " + sound);
            Completion?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Nothing is held here to free.</summary>
        public void Release() { }

        /// <summary>The name of a raw resource: a const of some loaded assembly's "{AssemblyName}.Resource.Raw"
        /// (Xamarin's designer class) with this value, else the id in hex.</summary>
        static string RawName(int resid)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                var raw = assembly.GetType(assembly.GetName().Name + ".Resource+Raw");
                if (raw == null) continue;
                foreach (var field in raw.GetFields())
                    if (field.IsLiteral && field.GetRawConstantValue() is int value && value == resid) return field.Name;
            }
            return "raw 0x" + resid.ToString("x8");
        }
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse(
            type == RingtoneType.Alarm ? "content://settings/system/alarm_alert"
            : type == RingtoneType.Notification ? "content://settings/system/notification_sound"
            : "content://settings/system/ringtone");

        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            return uri == null ? null : new Ringtone(uri);
        }
    }

    public class Ringtone : Java.Lang.Object
    {
        readonly Android.Net.Uri uri;

        internal Ringtone(Android.Net.Uri uri) => this.uri = uri;

        public void Play() => HostLog.Write("ringtone: " + uri);
    }
}

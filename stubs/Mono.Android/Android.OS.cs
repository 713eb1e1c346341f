// Stand-in for Xamarin.Android's Mono.Android: Android.OS. Bundle is an empty state bag,
// IInterface/IBinder are the AIDL shapes the binding (ZalraBex) names, and Environment's external
// storage is a folder of this machine.
using System.IO;
using Android.Runtime;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }

    public interface IBinder : IJavaObject { }

    public interface IInterface : IJavaObject
    {
        IBinder AsBinder();
    }

    public static class Environment
    {
        /// <summary>&lt;temp&gt;/android-storage on this machine (/storage/emulated/0 on a device); created on first use.</summary>
        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "android-storage")).FullName);
    }
}

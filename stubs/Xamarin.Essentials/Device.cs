// Stand-in for the device APIs of Xamarin.Essentials (DeviceInfo, DeviceDisplay, AppInfo, Battery,
// Connectivity, Permissions, Launcher): the values of a plain handheld, which the host sets before
// the app starts; what would leave the app (a permission prompt, an opened address) is written to
// the host log (System.Diagnostics.Trace).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DeviceIdiom { Unknown, Phone, Tablet }

    public enum DevicePlatform { Unknown, Android }

    public static class DeviceInfo
    {
        /// <summary>
        /// These properties can be set here and start with fixed values, while the
        /// Xamarin.Essentials DeviceInfo properties are read-only and report the device.
        /// </summary>
        public static string Manufacturer { get; set; } = "Zebra Technologies";
        public static string Model { get; set; } = "TC21";
        public static Version Version { get; set; } = new Version(11, 0);
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } =
            new DisplayInfo(720, 1280, 2, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }

    public static class AppInfo
    {
        public static string PackageName { get; set; } = "com.companyname.imsclient";
        public static string VersionString { get; set; } = "1.0";
        public static string BuildString { get; set; } = "1";
        public static Version Version => new Version(VersionString);
    }

    public static class Battery
    {
        public static double ChargeLevel { get; set; } = 0.57;
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        static readonly HashSet<Type> granted = new HashSet<Type>();

        public abstract class BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (granted)
                return Task.FromResult(granted.Contains(typeof(TPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        /// <summary>The user is asked, and grants it.</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            Trace.WriteLine($"Permissions: {typeof(TPermission).Name} asked, granted");
            lock (granted)
                granted.Add(typeof(TPermission));
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Trace.WriteLine($"Launcher: open {uri}");
            // This always returns true and opens nothing, while Xamarin.Essentials returns false
            // when no app can handle the address.
            return Task.FromResult(true);
        }
    }
}

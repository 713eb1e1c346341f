/*
 * Reads app and device details through Xamarin.Essentials for display or reporting.
 * DeviceInfoString joins the app version, build, device model, manufacturer and OS version with
 * ';'. DisplayInfo copies density, height, orientation and rotation of the main display into a
 * DisplayMetrics.
 */
using IMSClient.Models;
using System;
using Xamarin.Essentials;

namespace IMSClient.Helpers
{
    public static class AppDeviceInfo
    {
        public static string DeviceInfoString
        {
            get{
                string sep = ";";
                string verString = AppInfo.VersionString;
                string verBuild = AppInfo.BuildString;
                    string idiom = DeviceInfo.Idiom.ToString();
                    string model = DeviceInfo.Model;
                string platf = DeviceInfo.Platform.ToString();
                    string manufact = DeviceInfo.Manufacturer;
                        string dinfo = DeviceInfo.Version?.ToString();
                // The result has five fields, for example "ver;build;model;maker;os". A null OS
                // version makes string.Concat add nothing for it, leaving a trailing ';'.
                return string.Concat(verString, sep, verBuild, sep, model, sep, manufact, sep, dinfo);
            }
        }

        public static DisplayMetrics DisplayInfo
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                var orientation = displayInfo.Orientation;
                var rotation = displayInfo.Rotation;
                var width = displayInfo.Width;
                var height = displayInfo.Height;
                var density = displayInfo.Density;
                return new DisplayMetrics { Density = density, Height = height, Orientation = orientation, Rotation = rotation};
            }
        }
    }
}

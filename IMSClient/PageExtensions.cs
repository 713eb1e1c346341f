/*
 * Lets a ContentPage turn iOS safe-area layout on or off through the Xamarin.Forms iOS
 * platform-specific API.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace IMSClient
{
    public static class PageExtensions
    {
        public static void SetUseSafeArea(this ContentPage page, bool value)
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<iOS>(), value);
        }
    }
}

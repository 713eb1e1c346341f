// Stand-in for Xamarin.Android's Mono.Android: Android.Widget's Toast, which writes its text to the
// host log ("toast: TEXT") when shown, and Android.Views' View, so that the namespace resolves.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => HostLog.Write("toast: " + text);
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object { }
}

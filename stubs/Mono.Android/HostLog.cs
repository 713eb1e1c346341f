// Stand-in for Xamarin.Android's Mono.Android: the host log. Not an Android API; this is where the
// stand-in writes what the device would have done (toasts shown, sounds played, activities started,
// broadcasts sent), one line each, as "kind: detail". Like the other stand-ins it writes to
// System.Diagnostics.Trace, where a launcher or a test reads it.
using System.Diagnostics;

namespace Android.Util
{
    public static class HostLog
    {
        public static void Write(string line)
        {
            Trace.WriteLine(line);
        }
    }
}

// Stand-in for Xamarin.Android's Mono.Android: the host log. Not an Android API; this is where the
// stand-in writes what the device would have done (toasts shown, sounds played, activities started,
// broadcasts sent), one line each, as "kind: detail". A launcher or a test reads it through Written.
using System;
using System.IO;

namespace Android.Util
{
    public static class HostLog
    {
        static readonly object gate = new object();

        /// <summary>Raised after each line is written, on the writing thread.</summary>
        public static event Action<string> Written;

        /// <summary>Where lines go; null (the default) means the current Console.Out. TextWriter.Null silences it.</summary>
        public static TextWriter Out { get; set; }

        public static void Write(string line)
        {
            lock (gate) (Out ?? Console.Out).WriteLine(line);
            Written?.Invoke(line);
        }
    }
}

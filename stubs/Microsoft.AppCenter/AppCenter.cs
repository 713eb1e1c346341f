// Stand-in for the App Center SDK (a crash reporting service, not served here): nothing is
// sent anywhere; what would be sent is written to the host log (System.Diagnostics.Trace).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            System.Diagnostics.Trace.WriteLine($"AppCenter: start {string.Join(", ", services.Select(s => s.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            System.Diagnostics.Trace.WriteLine($"AppCenter: error {exception.GetType().Name}: {exception.Message}");
        }
    }
}

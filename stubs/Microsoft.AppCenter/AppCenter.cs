// Stand-in for Microsoft App Center (AppCenter, Analytics, Crashes): a telemetry service that is
// not rebuilt here. Start prints the services it was given; events and errors go to the console log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"[AppCenter] started: {string.Join(", ", services.Select(s => s.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.WriteLine($"[Analytics] {name}{props}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params object[] attachments)
        {
            var props = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[Crashes] {exception?.GetType().Name}: {exception?.Message}{props}");
        }
    }
}

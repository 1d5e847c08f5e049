// Stand-in for Android.Locations, Android.Provider.Settings and BluetoothAdapter of the Android
// platform (Mono.Android), with the Context, Application and Intent members the location switch
// uses (as extension members, so the Android.Content and Android.App classes stay as they are): the location switch
// and Bluetooth radio, both on; an intent's activity is not started.
using Android.Locations;

namespace Android.Locations
{
    public class LocationManager
    {
        public bool IsLocationEnabled { get; set; } = true;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new();

        public bool IsEnabled { get; private set; } = true;

        public bool Enable() => IsEnabled = true;

        public bool Disable() => !(IsEnabled = false);
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public static class ContextStandInExtensions
    {
        private static readonly LocationManager Location = new();
        private static readonly Context ApplicationContext = new();

        extension(Context)
        {
            public static string LocationService => "location";
        }

        extension(Android.App.Application)
        {
            public static Context Context => (Context)Microsoft.Maui.MauiApplication.Current ?? ApplicationContext;
        }

        extension(Context context)
        {
            public object GetSystemService(string name) => name == "location" ? Location : null;

            public void StartActivity(Intent intent)
            {
            }
        }

        extension(Intent intent)
        {
            public Intent AddFlags(ActivityFlags flags) => intent;
        }
    }
}

// Stand-in for Android.OS, Android.Manifest, Android.Graphics and Android.Runtime of the Android
// platform (Mono.Android), and for the resource designer base classes the Android build generates
// (_Microsoft.Android.Resource.Designer): only the members the project's Android files name.
using System;

namespace Android.OS
{
    /// <summary>Saved instance state handed to OnCreate; the host starts fresh, so it stays empty.</summary>
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        S = 31,
        UpsideDownCake = 34
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in reports Android 14.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
        }
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(byte R, byte G, byte B, byte A)
    {
        public static Color Transparent => new(0, 0, 0, 0);
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    /// <summary>
    /// On plain net10.0 a handler's PlatformView is an object and no Android view exists to paint;
    /// this takes the place of View.SetBackgroundColor for it.
    /// </summary>
    public static class PlatformViewExtensions
    {
        public static void SetBackgroundColor(this object view, Android.Graphics.Color color)
        {
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
    }

    public class Resource : ResourceConstant
    {
    }
}

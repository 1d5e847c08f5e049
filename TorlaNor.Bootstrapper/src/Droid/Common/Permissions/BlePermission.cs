/*
 * Declares the Bluetooth permissions this app requests at runtime, choosing the set by the Android
 * version the app is running on.
 */
using Android;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using TorlaNor.Common.Constants;

namespace TorlaNor.Bootstrapper.Droid.Common.Permissions;

public class BlePermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
{
    // Android's base class reads this list; plain net10.0's base has no such member to override.
    public (string androidPermission, bool isRuntime)[] RequiredPermissions
    {
        get
        {
            // On Android 12 (API 31, S) and later, scanning and connecting are separate runtime
            // permissions. Older versions get the legacy Bluetooth and BluetoothAdmin pair
            // instead. Every entry is flagged as a runtime permission.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
            {
                return new List<(string androidPermission, bool isRuntime)>
                {
                    (global::Android.Manifest.Permission.BluetoothScan, true),
                    (global::Android.Manifest.Permission.BluetoothConnect, true)
                }.ToArray();
            }
            return new List<(string androidPermission, bool isRuntime)>
            {
                (global::Android.Manifest.Permission.BluetoothAdmin, true),
                (global::Android.Manifest.Permission.Bluetooth, true)
            }.ToArray();
        }
    }
}

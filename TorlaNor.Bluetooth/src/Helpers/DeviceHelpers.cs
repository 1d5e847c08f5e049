/*
 * Builds a lowercase address string for a BLE device, using the native device on Android and the
 * device Id on iOS.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;
using Microsoft.Maui.Controls;

namespace TorlaNor.Bluetooth.Helpers
{
    public static class DeviceHelpers
    {
        public static String GetAddress(this IDevice device)
        {
            if (Device.RuntimePlatform == "Android")
            {
                return device.NativeDevice.ToString().ToLower();
            } else if (Device.RuntimePlatform == "iOS")
            {
                return device.Id.ToString().ToLower();
            }

            // Any other platform gets null, so callers must handle a missing address.
            return null;
        }
    }
}

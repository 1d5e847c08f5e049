/*
 * Bluetooth radio state and control for Android, plus a wait for the radio's on/off transitions to
 * end.
 */
using Android.Bluetooth;
using Microsoft.Maui.ApplicationModel;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Bluetooth.Abstractions;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Reads the radio's state from the Bluetooth LE stack and switches it through Android's adapter.
/// </summary>
public class SystemBluetoothService : ISystemBluetoothService
{
    public bool IsBluetoothEnabled => CrossBluetoothLE.Current.State == BluetoothState.On;

    public bool BluetoothNotAuthorized => CrossBluetoothLE.Current.State == BluetoothState.Unauthorized;

    /// <summary>
    /// Gives false when the device has no adapter. A true from Enable only means the switch was
    /// requested; WaitForBluetoothAsync waits out the transition.
    /// </summary>
    public bool EnableBluetooth() => BluetoothAdapter.DefaultAdapter?.Enable() ?? false;

    public bool DisableBluetooth() => BluetoothAdapter.DefaultAdapter?.Disable() ?? false;

    public bool OpenAppSettings()
    {
        try
        {
            // Any failure to open the settings page is reported as false.
            AppInfo.Current.ShowSettingsUI();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task WaitForBluetoothAsync()
    {
        // Polls every 100 ms with no timeout, and returns at once unless the state is TurningOn or
        // TurningOff.
        while (CrossBluetoothLE.Current.State is BluetoothState.TurningOn or BluetoothState.TurningOff)
        {
            await Task.Delay(100);
        }
    }
}

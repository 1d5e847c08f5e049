using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Bluetooth.Abstractions;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// On Android the native device's text is its hardware (MAC) address.
/// </summary>
public class BluetoothAddressResolveService : IBluetoothAddressResolveService
{
    public string GetAddress(IDevice device)
    {
        return device?.NativeDevice?.ToString();
    }
}

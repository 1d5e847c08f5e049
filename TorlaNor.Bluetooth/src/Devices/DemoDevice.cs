using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace TorlaNor.Bluetooth.Devices;

/// <summary>
///     Provides a demo <see cref="IDevice" /> implementation.
/// </summary>
public class DemoDevice : IDevice
{
    /// <summary>
    ///     Perform the necessary cleanup upon disposal.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    ///     Get one or all of the services offered by the device.
    /// </summary>
    /// <returns>List of services.</returns>
    public Task<IReadOnlyList<IService>?> GetServicesAsync(CancellationToken cancellationToken = default)
    {
        // Returns a null Task, so awaiting this method on the demo device throws. The same holds
        // for GetServiceAsync.
        return null;
    }

    /// <summary>
    ///     Gets a service with the specified ID if available.
    /// </summary>
    /// <returns>The service.</returns>
    public Task<IService?> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
    {
        return null;
    }

    /// <summary>
    ///     Update the Rssi value of this device.
    /// </summary>
    /// <returns>Awaitable task.</returns>
    public Task<bool> UpdateRssiAsync()
    {
        return Task.FromResult(true);
    }

    public Task<int> RequestMtuAsync(int requestValue)
    {
        // Fixed value. No MTU is negotiated on the demo device.
        return Task.FromResult(50);
    }


    public bool UpdateConnectionInterval(ConnectionInterval interval)
    {
        return true;
    }

    public bool UpdateConnectionParameters(ConnectParameters connectParameters = default)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    ///     Platform specific unique identifier of this device.
    /// </summary>
    public Guid Id => Guid.Empty;

    /// <summary>
    ///     Platform specific name of this device.
    /// </summary>
    public string Name => "DemoDevice";

    /// <summary>
    ///     Platform specific RSSI value of this device.
    /// </summary>
    public int Rssi => 50;

    /// <summary>
    ///     Gets the native device object.
    /// </summary>
    public object NativeDevice => new();

    /// <summary>
    ///     Current state of the device.
    /// </summary>
    public DeviceState State => DeviceState.Connected;

    /// <summary>
    ///     Advertisement data broadcasted by the device.
    /// </summary>
    public IList<AdvertisementRecord>? AdvertisementRecords => null;

    /// <summary>
    /// The explicit interface member throws, so callers holding an IDevice get an exception, while
    /// the public property returns null.
    /// </summary>
    IReadOnlyList<AdvertisementRecord>? IDevice.AdvertisementRecords => throw new NotImplementedException();

    public bool IsConnectable => throw new NotImplementedException();

    public bool SupportsIsConnectable => throw new NotImplementedException();

    public DeviceBondState BondState => throw new NotImplementedException();
}

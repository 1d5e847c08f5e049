// Stand-in for Plugin.BLE's contracts (the Bluetooth LE stack): the interfaces and types the app calls.
// The devices are the phone's radio peers; here only the app's own DemoDevice implements IDevice.
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    public enum DeviceState { Disconnected, Connecting, Connected, Limited }

    public enum DeviceBondState { NotBonded, Bonding, Bonded, NotSupported }

    public enum ConnectionInterval { Normal, High, Low }

    public enum ConnectionParameterSet { None, Balanced, ThroughputOptimized, PowerOptimized }

    /// <summary>How a connection is made: auto-connect, forced LE transport, connection parameter set.</summary>
    public readonly struct ConnectParameters
    {
        public ConnectParameters(bool autoConnect = false, bool forceBleTransport = false,
            ConnectionParameterSet connectionParameterSet = ConnectionParameterSet.None)
        {
            AutoConnect = autoConnect;
            ForceBleTransport = forceBleTransport;
            ConnectionParameterSet = connectionParameterSet;
        }

        public bool AutoConnect { get; }
        public bool ForceBleTransport { get; }
        public ConnectionParameterSet ConnectionParameterSet { get; }
    }

    /// <summary>One advertisement data record; the app reads none of its fields.</summary>
    public class AdvertisementRecord
    {
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public enum BluetoothState { Unknown, Unavailable, Unauthorized, TurningOn, On, TurningOff, Off }

    public enum ScanMode { Passive, LowPower, Balanced, LowLatency }

    public interface IBluetoothLE
    {
        event EventHandler<BluetoothStateChangedArgs> StateChanged;
        BluetoothState State { get; }
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        /// <summary>Scan length in milliseconds.</summary>
        int ScanTimeout { get; set; }
        ScanMode ScanMode { get; set; }
        IReadOnlyList<IDevice> DiscoveredDevices { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }

        Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null,
            bool allowDuplicatesKey = false, CancellationToken cancellationToken = default);
        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default);
        IReadOnlyList<IDevice> GetSystemConnectedOrPairedDevices(Guid[] services = null);
    }

    public interface IDevice : IDisposable
    {
        Guid Id { get; }
        string Name { get; }
        /// <summary>The platform's device object; on Android its text is the hardware address.</summary>
        object NativeDevice { get; }
        DeviceState State { get; }
        IReadOnlyList<AdvertisementRecord> AdvertisementRecords { get; }
        Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default);
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Only lookup of one characteristic by id exists in this stub; Plugin.BLE's service also gives
    /// its id, name, device and the full characteristic list.
    /// </summary>
    public interface IService
    {
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        byte[] Value { get; }
        /// <summary>Writes the value; the result is the platform's write status (0 = success).</summary>
        Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
        Task StartUpdatesAsync(CancellationToken cancellationToken = default);
        Task StopUpdatesAsync(CancellationToken cancellationToken = default);
        Task<IReadOnlyList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Empty in this stub; Plugin.BLE's descriptor carries its id, name and value, with read and
    /// write calls.
    /// </summary>
    public interface IDescriptor
    {
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    /// <summary>
    /// This stub carries no error text; Plugin.BLE's version adds an ErrorMessage string.
    /// </summary>
    public class DeviceErrorEventArgs : DeviceEventArgs
    {
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic) => Characteristic = characteristic;
        public ICharacteristic Characteristic { get; }
    }

    public class BluetoothStateChangedArgs : System.EventArgs
    {
        public BluetoothStateChangedArgs(BluetoothState oldState, BluetoothState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public BluetoothState OldState { get; }
        public BluetoothState NewState { get; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    /// <summary>
    /// This stub takes only a message; Plugin.BLE's exception is built from the device id, device
    /// name and message and exposes the first two.
    /// </summary>
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(string message) : base(message)
        {
        }
    }

    public class CharacteristicReadException : Exception
    {
        public CharacteristicReadException(string message) : base(message) { }
    }
}

// Stand-in for Plugin.BLE (the Bluetooth LE stack: CrossBluetoothLE.Current and its adapter).
// A plain adapter with no radio peer in range: a scan runs and finds no device, connecting to a
// device the adapter does not hold fails with DeviceConnectionException as the real stack does, and
// no device is system-paired. The chip module and the OBD dongle are hardware and are not rebuilt.
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

#pragma warning disable CS0067 // events of peers and links this radio never has
namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        private static readonly Lazy<IBluetoothLE> Implementation = new(() => new BluetoothLE());

        public static IBluetoothLE Current => Implementation.Value;
    }

    internal class BluetoothLE : IBluetoothLE
    {
        public event EventHandler<BluetoothStateChangedArgs> StateChanged;
        public BluetoothState State => BluetoothState.On;
        public IAdapter Adapter { get; } = new Adapter();
    }

    internal class Adapter : IAdapter
    {
        private readonly List<IDevice> _discovered = new();
        private readonly List<IDevice> _connected = new();

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        private bool _isScanning;
        public int ScanTimeout { get; set; } = 10000;
        public ScanMode ScanMode { get; set; } = ScanMode.LowPower;
        public IReadOnlyList<IDevice> DiscoveredDevices => _discovered.ToList();
        public IReadOnlyList<IDevice> ConnectedDevices => _connected.ToList();

        /// <summary>A new scan forgets the last one's devices; with no peer in range it ends at once, empty.</summary>
        public Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null,
            bool allowDuplicatesKey = false, CancellationToken cancellationToken = default)
        {
            if (_isScanning)
                throw new InvalidOperationException("Already scanning.");
            _isScanning = true;
            try
            {
                _discovered.Clear();
                return Task.CompletedTask;
            }
            finally
            {
                _isScanning = false;
            }
        }

        public Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(device);
            cancellationToken.ThrowIfCancellationRequested();
            if (_connected.Contains(device))
                return Task.CompletedTask;
            throw new DeviceConnectionException($"Device {device.Name} is not in range.");
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            ArgumentNullException.ThrowIfNull(device);
            if (_connected.Remove(device))
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        public Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            throw new DeviceConnectionException($"Known device {deviceGuid} is not in range.");
        }

        /// <summary>The system pairs with no device here, so only links this adapter holds count.</summary>
        public IReadOnlyList<IDevice> GetSystemConnectedOrPairedDevices(Guid[] services = null) => ConnectedDevices;
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Data.Abstractions.Data;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions.Managers
{
    /// <summary>
    /// manages the chip module.
    /// </summary>
    public interface IChipModuleManager
    {
        /// <summary>
        /// represents the tuning Bluetooth device.
        /// </summary>
        ITuningChipBluetoothProxy TuningBluetoothDevice { get; }

        /// <summary>
        /// represents the XLR Bluetooth device.
        /// </summary>
        IXlrChipBluetoothProxy XlrBluetoothDevice { get; }

        /// <summary>
        /// triggers when the tuning device was disconnected.
        /// </summary>
        event EventHandler TuningDeviceDisconnected;

        /// <summary>
        /// triggers when the tuning device was connected.
        /// </summary>
        event EventHandler TuningDeviceConnected;

        /// <summary>
        /// triggers when the XLR device was disconnected.
        /// </summary>
        event EventHandler XlrDeviceDisconnected;

        /// <summary>
        /// triggers when the XLR device was connected.
        /// </summary>
        event EventHandler XlrDeviceConnected;

        /// <summary>
        /// triggers when tuning mapping changed
        /// </summary>
        event EventHandler TuningChanged;

        /// <summary>
        /// triggers when XLR mapping changed
        /// </summary>
        event EventHandler XlrChanged;

        /// <summary>
        /// Initializes the chip module.
        /// </summary>
        /// <returns>
        /// A task.
        /// </returns>
        Task InitAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// disconnects the tuning device
        /// </summary>
        Task TuningDeviceDisconnectAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// disconnects the XLR device
        /// </summary>
        Task XlrDeviceDisconnectAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// starts device discovery for tuning devices.
        /// </summary>
        /// <returns>
        /// The discovered devices.
        /// </returns>
        Task<IList<ITorlaNorBluetoothDevice>> StartScanningForTuningDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.EDiabas, CancellationToken cancellationToken = default);

        /// <summary>
        /// starts device discovery for tuning devices by the device address.
        /// </summary>
        /// <returns>
        /// The discovered device.
        /// </returns>
        Task<ITorlaNorBluetoothDevice> StartScanningForTuningDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default);

        /// <summary>
        /// starts device discovery for XLR devices.
        /// </summary>
        /// <returns>
        /// The discovered devices.
        /// </returns>
        Task<IList<ITorlaNorBluetoothDevice>> StartScanningForXlrDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.EDiabas, CancellationToken cancellationToken = default);

        /// <summary>
        /// starts device discovery for XLR devices by the device address.
        /// </summary>
        /// <returns>
        /// The discovered device.
        /// </returns>
        Task<ITorlaNorBluetoothDevice> StartScanningForXlrDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the tuning device by the address
        /// </summary>
        Task UpdateConnectedTuningDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the xlr device by the address
        /// </summary>
        Task UpdateConnectedXlrDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the tuning device by serial number (for its generation) and address
        /// </summary>
        Task UpdateConnectedTuningDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the xlr device by serial number (for its generation) and address
        /// </summary>
        Task UpdateConnectedXlrDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default);

        /// <summary>
        /// checks whether the device is already paired
        /// </summary>
        bool IsDevicePaired(string address);

        /// <summary>
        /// connects to the device
        /// </summary>
        Task<bool> ConnectToDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default);

        /// <summary>
        /// disconnects from the device
        /// </summary>
        Task<bool> DisconnectDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default);

        /// <summary>
        /// connects to the tuning device.
        /// </summary>
        Task<bool> ConnectToTuningDeviceAsync(bool retry = true, CancellationToken cancellationToken = default);

        /// <summary>
        /// connects to the XLR device.
        /// </summary>
        Task<bool> ConnectToXlrDeviceAsync(bool retry = true, CancellationToken cancellationToken = default);

        /// <summary>
        /// removes the event handlers on each proxy's device to avoid double events
        /// </summary>
        void RemoveEventHandlers();

        /// <summary>
        /// disconnects a device
        /// </summary>
        Task DeviceDisconnectAsync(string address, CancellationToken cancellationToken = default);
    }
}

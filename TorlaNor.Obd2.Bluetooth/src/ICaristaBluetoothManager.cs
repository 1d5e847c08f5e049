using Plugin.BLE.Abstractions.Contracts;
using System;
using System.Threading.Tasks;

namespace TorlaNor.Obd2.Bluetooth;

/// <summary>
/// Manager to the Carista-Bluetooth Dongle
/// </summary>
public interface ICaristaBluetoothManager
{
    /// <summary>
    /// The Connected Carista-Dongle, null if none is connected!
    /// Maybe discoverable, scan/bonding must run before...
    /// </summary>
    IDevice CaristaBluetoothDongle { get; }

    /// <summary>
    /// Triggered/Raised when the device is disconnected (host out of range, dongle turned off)
    /// </summary>
    event EventHandler CaristaDongleDisconnected;

    /// <summary>
    /// Triggered/Raised when the device is connected
    /// </summary>
    event EventHandler CaristaDongleConnected;

    /// <summary>
    /// let the device disconnect from the Bluetooth-Dongle
    /// </summary>
    /// <returns></returns>
    Task DisconnectFromCaristaDongleAsync();

    /// <summary>
    /// Scan for a bonded/paired Bluetooth-Dongle.
    /// Try to find a Carista-Dongle. If this device is not bonded (paired), it starts a scan process for this device
    /// </summary>
    /// <returns></returns>
    Task StartScanForCaristaDongleAsync();

    /// <summary>
    /// Connect to a Bluetooth-Device...
    /// Take in mind: StartScanForCaristaDongleAsync should be called before - not for connection, but for checking
    /// if a bonded device is available...
    /// The GUI-Thread must ask for Bluetooth-Enabled by setting OS Settings
    /// </summary>
    /// <returns>true, if there is an open Obd-Connection</returns>
    Task<bool> ConnectToDeviceAsync();
}

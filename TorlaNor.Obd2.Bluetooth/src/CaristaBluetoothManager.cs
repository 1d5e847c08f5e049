/*
 * Finds, connects and watches one BLE dongle recognised by its advertised name, using the shared
 * Plugin.BLE adapter. A lookup among connected and discovered devices, or else a scan, sets
 * CaristaBluetoothDongle. ConnectToDeviceAsync and DisconnectFromCaristaDongleAsync then act on
 * that device, so a scan has to run first or connecting just returns false. Adapter connect,
 * disconnect and connection-loss events go through the same name test and are raised again as the
 * two dongle events.
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Obd2.Bluetooth;

public class CaristaBluetoothManager : ICaristaBluetoothManager
{
    private readonly ILogger _logger;

    public event EventHandler CaristaDongleDisconnected;
    public event EventHandler CaristaDongleConnected;

    private const string CaristaBluetoothDiscoveryName = "Carista";
    private const int ScanTimeOut = 15000;
    private const int ConnectTimeOut = 5000;

    /// <summary>
    /// Counts failed connect attempts within one ConnectToDeviceAsync call; it is reset at the
    /// start of each call and read by the recursive retries.
    /// </summary>
    private int _connectionRetry;
    private readonly IAdapter _bluetoothAdapter;

    public CaristaBluetoothManager(ILogger logger)
    {
        _logger = logger;
        // The adapter comes from the library's process-wide instance, so the handlers below are
        // attached to that shared adapter.
        _bluetoothAdapter = CrossBluetoothLE.Current.Adapter;
        // Same value as ScanTimeOut, so the adapter's own limit and the cancellation token in
        // StartScanForCaristaDongleAsync both stop a scan after 15 seconds.
        _bluetoothAdapter.ScanTimeout = ScanTimeOut;

        //BT-Events
        _bluetoothAdapter.DeviceDiscovered += (sender, foundBleDevice) =>
        {
            // During a scan this is what sets CaristaBluetoothDongle; a later matching device
            // replaces an earlier one.
            if (IsCaristaDevice(foundBleDevice))
            {
                _logger?.LogDebug("Carista found, not null from this point on...");
                CaristaBluetoothDongle = foundBleDevice.Device;
            }
            else
                _logger?.LogDebug("found BLE device, but not Carista...");
        };

        // This handler only logs; the handler attached below raises CaristaDongleDisconnected for
        // the same event.
        _bluetoothAdapter.DeviceDisconnected += (sender, disconnectedBleDevice) =>
        {
            if (IsCaristaDevice(disconnectedBleDevice))
                 _logger?.LogDebug("Carista disconnected...");             
        };

        _bluetoothAdapter.DeviceDisconnected += _bluetoothAdapter_DeviceDisconnected;
        // A lost connection is reported through the same handler as a normal disconnect, so
        // subscribers see one event for both.
        _bluetoothAdapter.DeviceConnectionLost += _bluetoothAdapter_DeviceDisconnected;
        _bluetoothAdapter.DeviceConnected += _bluetoothAdapter_DeviceConnected;
    }

    public IDevice CaristaBluetoothDongle { get; private set; }

    /// <summary>
    /// Disconnect Bluetooth Carista adapter
    /// </summary>
    /// <returns></returns>
    public async Task DisconnectFromCaristaDongleAsync()
    {
        if (CaristaBluetoothDongle == null)
            return;

        // An already disconnected device is skipped rather than passed to the adapter again.
        if (CaristaBluetoothDongle?.State == DeviceState.Disconnected)
            return;

        await _bluetoothAdapter.DisconnectDeviceAsync(CaristaBluetoothDongle);
    }

    /// <summary>
    /// search for paired/adapted car-dongle. No connection made yet
    /// </summary>
    /// <returns></returns>
    public async Task StartScanForCaristaDongleAsync()
    {
        // first: check connected devices....
        foreach (var device in _bluetoothAdapter.ConnectedDevices)
        {
            // Name matching ignores case, as in IsCaristaDevice; a device that is already
            // connected is taken first and no scan runs.
            if (device != null && device.Name != null && device.Name.ToLower() == CaristaBluetoothDiscoveryName.ToLower())
            {
                CaristaBluetoothDongle = device;
                return;
            }
        }

        // Next, devices found by an earlier scan are reused.
        foreach (var device in _bluetoothAdapter.DiscoveredDevices)
        {
            if (device != null && device.Name != null && device.Name.ToLower() == CaristaBluetoothDiscoveryName.ToLower())
            {
                CaristaBluetoothDongle = device;
                return;
            }
        }

        // Need to scann first...
        using (var cancellationTokenSource = new CancellationTokenSource(ScanTimeOut))
        {
            // No result is read here; a match is stored by the DeviceDiscovered handler while
            // scanning, so CaristaBluetoothDongle can still be null after this returns.
            await _bluetoothAdapter.StartScanningForDevicesAsync(cancellationToken: cancellationTokenSource.Token);
        }
    }

    public async Task<bool> ConnectToDeviceAsync()
    {
        return await InternalConnectToDeviceAsync(true);
    }


    /// <summary>
    /// Tries at most three connects: _connectionRetry is 0, 1 and 2 for the attempts, and after the
    /// third failure it is 3 and the next call returns false. Each attempt may take up to
    /// ConnectTimeOut, so a failing call ends after about 15 seconds.
    /// </summary>
    private async Task<bool> InternalConnectToDeviceAsync(bool firstTry = false)
    {
        if (CaristaBluetoothDongle == null)
        {
            return false;
        }

        if (CaristaBluetoothDongle.State == DeviceState.Connected)
        {
            return true;
        }
        if (firstTry)
        {
            _connectionRetry = 0;
        }

        if (_connectionRetry > 2)
        {
            return false;
        }

        try
        {
            using var cancellationTokenSource = new CancellationTokenSource(ConnectTimeOut);
            // Plugin.BLE parameters: no auto-connect, BLE transport forced, no connection
            // parameter set requested.
            await _bluetoothAdapter.ConnectToDeviceAsync(CaristaBluetoothDongle,
                new ConnectParameters(false, true, ConnectionParameterSet.None),
                cancellationTokenSource.Token);

            if (CaristaBluetoothDongle.State == DeviceState.Connected)
            {
                return true;
            }
        }
        catch
        {
            //continue, we connect again
        }

        // Failures and timeouts both land here; the exception itself is dropped.
        _connectionRetry++;
        return await InternalConnectToDeviceAsync(false);
    }


    private void _bluetoothAdapter_DeviceConnected(object sender, DeviceEventArgs connectedDevice)
    {
        if (IsCaristaDevice(connectedDevice))
        {
            _logger?.LogDebug("Carista device connected");
            CaristaDongleConnected?.Invoke(this, new EventArgs());
        }
    }

    private void _bluetoothAdapter_DeviceDisconnected(object sender, DeviceEventArgs deviceDisconnected)
    {
        if (IsCaristaDevice(deviceDisconnected))
        {
            _logger?.LogDebug("Carista device disconnected");
            CaristaDongleDisconnected?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Returns false for a null device or an empty name, so unnamed devices never match.
    /// </summary>
    private bool IsCaristaDevice(DeviceEventArgs disconnectedBleDevice)
    {
        return disconnectedBleDevice.Device != null &&
                    !string.IsNullOrEmpty(disconnectedBleDevice.Device.Name) &&
                    disconnectedBleDevice.Device.Name.ToLower() == CaristaBluetoothDiscoveryName.ToLower();
    }
}

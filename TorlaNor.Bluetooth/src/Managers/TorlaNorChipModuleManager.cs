/*
 * Keeps at most one tuning-module proxy and one XLR-module proxy connected over Bluetooth LE for
 * the active car profile; the XLR slot also holds RX products. A proxy is found by Bluetooth
 * address in the adapter's connected, discovered and system-paired devices, then connected and
 * GATT-initialized, and the generation taken from the product's serial number picks a Gen2 or Gen3
 * proxy class. InitAsync loads the active profile and does the first find-and-connect. A
 * five-second watchdog timer repeats that for any slot that is empty or not fully connected, and
 * adapter events reset proxy flags and raise the disconnect events. Scan methods wrap discovered
 * devices in proxies for callers to choose from, and ConnectToDeviceAsync connects a proxy the
 * caller picked.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Devices;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bluetooth.Devices;
using TorlaNor.Bluetooth.Gen2;
using TorlaNor.Bluetooth.Gen3;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Bluetooth.Managers
{
    using Abstractions;
    using Plugin.BLE;

    /// <summary>
    /// Both proxy slots are shared mutable state with no locking in this class; the public methods,
    /// the watchdog callback and the adapter event handlers all write them.
    /// </summary>
    public class TorlaNorChipModuleManager : IChipModuleManager
    {
        private readonly ILogger _logger;
        private readonly IAdapter _bluetoothAdapter;

        private readonly ICarProfilesRepository _carProfileRepository;
        private readonly TorlaNor.Common.Maui.Timers.Timer _connectionWatchDog;

        /// <summary>
        /// Only InitAsync writes this cached profile, and the watchdog reads it, so before
        /// InitAsync has run the watchdog only re-checks proxies that already exist. The disconnect
        /// handler loads a fresh profile instead of using this one.
        /// </summary>
        private ICarProfile _activeProfile;

        private readonly ISerialNumberValidatorService _serialNumberValidatorService;

        private readonly IBluetoothAddressResolveService _bluetoothAddressResolveService;

        /// <summary>
        /// Milliseconds, so 20 000 = 20 s. Used as the adapter's ScanTimeout, as the cancellation
        /// delay of the tuning scan and as the limit for iOS known-device connects.
        /// </summary>
        private readonly int _timeOutMilliSeconds = 20000;
        /// <summary>
        /// Raised by the disconnect handler when the lost device's resolved address equals the
        /// active profile's registered tuning product.
        /// </summary>
        public event EventHandler TuningDeviceDisconnected;
        /// <summary>
        /// Raised only by ConnectToTuningDeviceAsync after GATT initialization succeeds;
        /// ConnectToDeviceAsync never raises it.
        /// </summary>
        public event EventHandler TuningDeviceConnected;
        /// <summary>
        /// Raised for both the registered XLR product and the registered RX product, because both
        /// share the XLR slot.
        /// </summary>
        public event EventHandler XlrDeviceDisconnected;
        public event EventHandler XlrDeviceConnected;
        public event EventHandler TuningChanged;
        public event EventHandler XlrChanged;

        /// <summary>
        /// The find methods can set this to a proxy whose GATT setup failed or was never tried.
        /// ConnectToDeviceAsync sets it only after GATT setup succeeds. Null means no tuning module
        /// is selected.
        /// </summary>
        public ITuningChipBluetoothProxy TuningBluetoothDevice { get; private set; }

        public IXlrChipBluetoothProxy XlrBluetoothDevice { get; private set; }

        /// <summary>
        /// Connects a proxy the caller supplies and stores it in its slot only once GATT
        /// initialization succeeds. Returns true only when the stored proxy is connected and
        /// initialized. The slot is cleared first, so on any failure it stays null and the watchdog
        /// may refill it from the registered product.
        /// </summary>
        public async Task<bool> ConnectToDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (device is ITuningChipBluetoothProxy)
            {
                TuningBluetoothDevice = null;
            }
            else if (device is IXlrChipBluetoothProxy)
            {
                XlrBluetoothDevice = null;
            }

            // Set only after GATT setup succeeds; the return combines it with the live connection
            // state.
            var isGatInitialized = false;

            try
            {
                // Up to three connect attempts, each capped at 10 s by a token linked to the
                // caller's, so caller cancellation also ends an attempt. If every attempt times
                // out this takes about 30 s. Each attempt's exception is swallowed so the next
                // attempt still runs.
                for (var i = 0; i < 3; i++ )
                {
                    // Checked before every attempt, so an already connected device skips
                    // connecting entirely.
                    if (device.Device.State == DeviceState.Connected)
                    {
                        break;
                    }

                    try
                    {
                        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                        {
                            cts.CancelAfter(10000);
                            await _bluetoothAdapter.ConnectToDeviceAsync(device.Device, new Plugin.BLE.Abstractions.ConnectParameters(false, true), cts.Token);
                            // Runs only when the connect call returned without throwing; the state
                            // is then read again at the top of the loop.
                            await Task.Delay(600);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in ConnectToDeviceAsync");
            }

            var gattInitializationResult = false;

            try
            {
                _logger?.LogDebug($"Device State on connection...: {device.Device.State}");

                if (device.Device.State == DeviceState.Connected)
                {
                    // Up to three GATT initialization attempts, stopping at the first true. These
                    // use the caller's token without the 10 s cap.
                    for (var i = 0; i < 3; i++)
                    {
                        // A false result leads to another try. A throw leaves the loop, is caught
                        // below and leaves gattInitializationResult false.
                        gattInitializationResult = await device.InitializeGattStructureAsync(cancellationToken);

                        if (gattInitializationResult)
                        {
                            break;
                        }
                    }

                    // One-second wait after the GATT attempts, whether they succeeded or not.
                    await Task.Delay(1000);

                    if (gattInitializationResult)
                    {
                        isGatInitialized = true;

                        // The two type checks run independently, so a proxy that implements both
                        // interfaces fills both slots.
                        if (device is ITuningChipBluetoothProxy tuningProxy)
                        {
                            TuningBluetoothDevice = tuningProxy;
                        }

                        if (device is IXlrChipBluetoothProxy xlrProxy)
                        {
                            XlrBluetoothDevice = xlrProxy;
                        }
                    }
                    else
                    {
                        // A connected link without a usable GATT structure is dropped here.
                        await _bluetoothAdapter.DisconnectDeviceAsync(device.Device);
                    }
                }

            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in ConnectToDeviceAsync");
            }

            try
            {
                // Second disconnect guard for when an exception skipped the disconnect above, e.g.
                // a throw while initializing GATT.
                if (device.Device.State == DeviceState.Connected && !gattInitializationResult)
                {
                    await _bluetoothAdapter.DisconnectDeviceAsync(device.Device);
                }

            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in ConnectToDeviceAsync");
            }

            // The tuning slot is checked first. A device that dropped during the 1 s wait returns
            // false even though the slot now holds it, because the live state must still be
            // Connected.
            if (device is ITuningChipBluetoothProxy && TuningBluetoothDevice != null)
            {
                return TuningBluetoothDevice.Device.State == DeviceState.Connected && isGatInitialized;
            }
            else if (device is IXlrChipBluetoothProxy && XlrBluetoothDevice != null)
            {
                return XlrBluetoothDevice.Device.State == DeviceState.Connected && isGatInitialized;
            }

            return false;
        }

        /// <summary>
        /// Searches only the adapter's connected devices and compares the resolved address with ==,
        /// which is case-sensitive, unlike the case-insensitive matching in the find methods. If
        /// nothing matches, nothing is disconnected and both slots stay as they are.
        /// </summary>
        public async Task DeviceDisconnectAsync(string address, CancellationToken cancellationToken = default)
        {
            var device = _bluetoothAdapter.ConnectedDevices.FirstOrDefault(x => _bluetoothAddressResolveService.GetAddress(x) == address);

            if (device != null)
            {
                await _bluetoothAdapter.DisconnectDeviceAsync(device);

                // Slots are cleared only after the disconnect call returns, so a throw from it
                // leaves them set.
                if (_bluetoothAddressResolveService.GetAddress(TuningBluetoothDevice?.Device) == address)
                {
                    TuningBluetoothDevice = null;
                }

                if (_bluetoothAddressResolveService.GetAddress(XlrBluetoothDevice?.Device) == address)
                {
                    XlrBluetoothDevice = null;
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the adapter disconnect fails. No slot is cleared
        /// here; the disconnect event handler only resets the proxy's flags.
        /// </summary>
        public async Task<bool> DisconnectDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default)
        {
            try
            {
                await _bluetoothAdapter.DisconnectDeviceAsync(device.Device);
                return true;
            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in DisconnectDeviceAsync");
            }

            return false;
        }

        /// <summary>
        /// Uses the shared Plugin.BLE adapter, so every instance configures and subscribes to the
        /// same adapter. The watchdog starts at the end of construction, before InitAsync has
        /// loaded a profile.
        /// </summary>
        public TorlaNorChipModuleManager(ICarProfilesRepository carProfileRepository, ISerialNumberValidatorService serialNumberValidatorService, ILogger logger, IBluetoothAddressResolveService bluetoothAddressResolveService)
        {
            _logger = logger;
            var adapter = Plugin.BLE.CrossBluetoothLE.Current;

            _carProfileRepository = carProfileRepository;

            _bluetoothAdapter = Plugin.BLE.CrossBluetoothLE.Current.Adapter;

            // Besides the caller's token, this is the only time limit on XLR scans, because
            // StartScanningForXlrDevicesAsync creates no timeout token of its own.
            _bluetoothAdapter.ScanTimeout = _timeOutMilliSeconds;
            _bluetoothAdapter.ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowLatency;

            _serialNumberValidatorService = serialNumberValidatorService;
            _bluetoothAddressResolveService = bluetoothAddressResolveService;

            // This async void lambda catches and drops every exception so none escape the event.
            // Leaving the On state disconnects both proxies but leaves the slots set. Entering On
            // reruns InitAsync, which clears both slots and reconnects from the active profile.
            adapter.StateChanged += async (_, args) =>
            {
                _logger?.LogDebug($"BLE state changed...  from {args.OldState} to {args.NewState}");
                try
                {
                    if (args.OldState == Plugin.BLE.Abstractions.Contracts.BluetoothState.On &&
                    args.NewState != Plugin.BLE.Abstractions.Contracts.BluetoothState.On)
                    {
                        if (TuningBluetoothDevice != null)
                        {
                            await _bluetoothAdapter.DisconnectDeviceAsync(TuningBluetoothDevice.Device);
                        }
                        if (XlrBluetoothDevice != null)
                        {
                            await _bluetoothAdapter.DisconnectDeviceAsync(XlrBluetoothDevice.Device);
                        }
                    }
                    if (args.OldState != Plugin.BLE.Abstractions.Contracts.BluetoothState.On &&
                        args.NewState == Plugin.BLE.Abstractions.Contracts.BluetoothState.On)
                    {
                        await InitAsync();
                    }
                }
                catch
                {

                }
            };

            // A normal disconnect and a lost connection both go through the same handler.
            _bluetoothAdapter.DeviceDisconnected += BluetoothAdapterDeviceDisconnected;

            _bluetoothAdapter.DeviceConnectionLost += BluetoothAdapterDeviceDisconnected;

            _bluetoothAdapter.DeviceConnected += BluetoothAdapterDeviceConnected;

            // Runs every 5 s. Pause at the start and UnPause at the end bracket the asynchronous
            // body, and every branch catches its own exceptions so the final UnPause runs even
            // when a reconnect throws.
            _connectionWatchDog = new Common.Maui.Timers.Timer(new TimeSpan(0, 0, 0, 5), async () =>
            {
                _connectionWatchDog?.Pause();

                try
                {
                    // Empty slot and a tuning product in the cached profile: find the proxy from
                    // the registered product, then connect. If nothing is found, the slot stays
                    // null and ConnectToTuningDeviceAsync returns false, so the next tick tries
                    // again.
                    if (TuningBluetoothDevice == null && _activeProfile != null && _activeProfile.HasTuning)
                    {
                        try
                        {
                            await UpdateConnectedTuningDeviceByRegisteredProductAsync(_activeProfile.RegisteredTuningProduct);
                            await ConnectToTuningDeviceAsync();
                        }
                        catch (Exception ex)
                        {
                            _logger?.LogDebug(ex,
                                "Error in Timer");
                        }
                    }
                    else if (TuningBluetoothDevice != null)
                    {
                        // An existing proxy that is disconnected or not GATT-initialized gets
                        // reconnected; a connected, initialized proxy is left alone.
                        if (TuningBluetoothDevice.Device.State != DeviceState.Connected ||
                            !TuningBluetoothDevice.IsGattStructureInitialized)
                        {
                            try
                            {
                                await ConnectToTuningDeviceAsync();
                            }
                            catch (Exception ex)
                            {
                                _logger?.LogDebug(ex,
                                    "Error in Timer");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.LogDebug(ex,
                        "Error in Timer");
                }

                try
                {
                    // When the profile has RX, its registered RX product takes the XLR slot before
                    // the XLR product. For example, HasXlr and HasRx both true makes this look up
                    // the RX address.
                    if (XlrBluetoothDevice == null && _activeProfile != null && (_activeProfile.HasXlr || _activeProfile.HasRx))
                    {
                        try
                        {
                            await UpdateConnectedXlrDeviceByRegisteredProductAsync(_activeProfile.HasRx
                                ? _activeProfile.RegisteredRxProduct
                                : _activeProfile.RegisteredXlrProduct);
                            await ConnectToXlrDeviceAsync();
                        }
                        catch (Exception ex)
                        {
                            _logger?.LogDebug(ex,
                                "Error in Timer");
                        }
                    }
                    else if (XlrBluetoothDevice != null)
                    {
                        if (XlrBluetoothDevice.Device.State != DeviceState.Connected ||
                            !XlrBluetoothDevice.IsGattStructureInitialized)
                        {
                            try
                            {
                                await ConnectToXlrDeviceAsync();
                            }
                            catch (Exception ex)
                            {
                                _logger?.LogDebug(ex,
                                    "Error in Timer");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.LogDebug(ex,
                        "Error in Timer");
                }

                _connectionWatchDog?.UnPause();
            });

            _connectionWatchDog.Start();
        }

        /// <summary>
        /// Clears both slots, loads the active profile and, for each module the profile has, finds
        /// the proxy by registered product and connects it. XLR and RX share one slot, so when both
        /// are present the RX step runs last and its proxy is kept. Exceptions thrown while finding
        /// a proxy are not caught here and reach the caller.
        /// </summary>
        public async Task InitAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            XlrBluetoothDevice = null;
            TuningBluetoothDevice = null;

            _activeProfile = await _carProfileRepository.GetActiveCarProfileAsync(true, cancellationToken);

            if (_activeProfile != null)
            {
                if (_activeProfile.HasTuning)
                {
                    await UpdateConnectedTuningDeviceByRegisteredProductAsync(_activeProfile.RegisteredTuningProduct, cancellationToken);

                    await ConnectToTuningDeviceAsync(true, cancellationToken);
                }

                if (_activeProfile.HasXlr)
                {
                    await UpdateConnectedXlrDeviceByRegisteredProductAsync(_activeProfile.RegisteredXlrProduct, cancellationToken);

                    await ConnectToXlrDeviceAsync(true, cancellationToken);
                }

                if (_activeProfile.HasRx)
                {
                    await UpdateConnectedXlrDeviceByRegisteredProductAsync(_activeProfile.RegisteredRxProduct, cancellationToken);

                    await ConnectToXlrDeviceAsync(true, cancellationToken);
                }
            }

            // The watchdog is unpaused only when the profile expects some module. With no profile,
            // or none of the three flags set, it is left in whatever state it already had.
            if (_activeProfile != null && _activeProfile.HasTuning)
            {
                _connectionWatchDog.UnPause();
            }

            if (_activeProfile != null && (_activeProfile.HasXlr || _activeProfile.HasRx))
            {
                _connectionWatchDog.UnPause();
            }
        }

        /// <summary>
        /// Disconnects and forgets the tuning proxy; a throw from the adapter leaves the slot set.
        /// If the cached profile still has tuning, the watchdog finds and reconnects the device on
        /// a later tick.
        /// </summary>
        public async Task TuningDeviceDisconnectAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (TuningBluetoothDevice == null)
            {
                return;
            }

            await _bluetoothAdapter.DisconnectDeviceAsync(TuningBluetoothDevice.Device);

            TuningBluetoothDevice = null;
        }


        /// <summary>
        /// Same as TuningDeviceDisconnectAsync for the XLR slot, including a later reconnect by the
        /// watchdog when the cached profile has XLR or RX.
        /// </summary>
        public async Task XlrDeviceDisconnectAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (XlrBluetoothDevice == null)
            {
                return;
            }

            await _bluetoothAdapter.DisconnectDeviceAsync(XlrBluetoothDevice.Device);

            XlrBluetoothDevice = null;
        }

        /// <summary>
        /// Scans without a filter and keeps devices whose advertised name equals one of
        /// discoveryNames, ignoring case. Every result uses the proxy class of the given
        /// generation.
        /// </summary>
        public async Task<IList<ITorlaNorBluetoothDevice>> StartScanningForXlrDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            var discoveredXlrBluetoothDevices = await StartScanningForXlrDevicesAsync(null, moduleGenerationVersion, cancellationToken);

            return discoveredXlrBluetoothDevices.Where(x => x != null && discoveryNames.Contains(x.Device.Name, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// The generation comes from the serial number, and the scan filter keeps only devices
        /// whose resolved address equals the registered one exactly. Returns the first match, or
        /// null when none was found.
        /// </summary>
        public async Task<ITorlaNorBluetoothDevice> StartScanningForXlrDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);
            var discoveredXlrBluetoothDevices = await StartScanningForXlrDevicesAsync(x =>
                x != null && _bluetoothAddressResolveService.GetAddress(x) == registeredProduct.BluetoothAddress, generation, cancellationToken);

            return discoveredXlrBluetoothDevices?.FirstOrDefault();
        }

        /// <summary>
        /// Wraps each device in DiscoveredDevices in an XLR proxy once the scan task completes.
        /// Generation2 gives a Gen2 proxy and any other value gives a Gen3 proxy.
        /// </summary>
        private async Task<IList<ITorlaNorBluetoothDevice>> StartScanningForXlrDevicesAsync(Func<IDevice, bool> filter = null, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            var discoveredXlrBluetoothDevices = new List<ITorlaNorBluetoothDevice>();

            await _bluetoothAdapter.StartScanningForDevicesAsync(null, filter, false, cancellationToken);

            foreach (var device in _bluetoothAdapter.DiscoveredDevices)
            {
                discoveredXlrBluetoothDevices.Add(moduleGenerationVersion switch
                {
                    ModuleGenerationVersion.Generation2 => new XlrGen2ChipModuleBluetoothProxy(device, _logger),
                    _ => new XlrGen3ChipModuleBluetoothProxy(device, _logger),
                });
            }

            return discoveredXlrBluetoothDevices;
        }

        /// <summary>
        /// Tuning counterpart of the XLR name scan: unfiltered scan, then a case-insensitive match
        /// on the advertised name.
        /// </summary>
        public async Task<IList<ITorlaNorBluetoothDevice>> StartScanningForTuningDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            var discoveredXlrBluetoothDevices = await StartScanningForTuningDevicesAsync(null, moduleGenerationVersion, cancellationToken);

            return discoveredXlrBluetoothDevices.Where(x => x != null && discoveryNames.Contains(x.Device.Name, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Tuning counterpart of the XLR registered-product scan; returns null when no device with
        /// the exact address was found.
        /// </summary>
        public async Task<ITorlaNorBluetoothDevice> StartScanningForTuningDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);
            var discoveredXlrBluetoothDevices = await StartScanningForTuningDevicesAsync(x =>
                x != null && _bluetoothAddressResolveService.GetAddress(x) == registeredProduct.BluetoothAddress, generation, cancellationToken);

            return discoveredXlrBluetoothDevices?.FirstOrDefault();
        }

        private async Task<IList<ITorlaNorBluetoothDevice>> StartScanningForTuningDevicesAsync(Func<IDevice, bool> filter = null, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            var discoveredTuningBluetoothDevices = new List<ITorlaNorBluetoothDevice>();

            // The scan is bounded by its own token source, cancelled after _timeOutMilliSeconds.
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(_timeOutMilliSeconds);
                var scanToken = cts.Token;

                await _bluetoothAdapter.StartScanningForDevicesAsync(null, filter, false, scanToken);
            }

            foreach (var device in _bluetoothAdapter.DiscoveredDevices)
            {
                // Generation2 gives a Gen2 tuning proxy and any other value gives a Gen3 proxy.
                discoveredTuningBluetoothDevices.Add(moduleGenerationVersion switch
                {
                    ModuleGenerationVersion.Generation2 => new TuningGen2ChipModuleBluetoothProxy(device, _logger),
                    _ => new TuningGen3ChipModuleBluetoothProxy(device, _logger),
                });
            }

            return discoveredTuningBluetoothDevices;
        }

        /// <summary>
        /// Rebuilds the tuning slot from scratch by searching four sources in order:
        /// adapter-connected devices, devices from the last scan, system-connected or paired
        /// devices with the service id, and on iOS a direct connect to a known device. Each match
        /// overwrites the previous one, so the last source that knows the address wins. Only
        /// proxies from the first two sources get GATT-initialized. If no source matches, the slot
        /// ends null.
        /// </summary>
        private async Task UpdateConnectedTuningDeviceByAddressAsync(string bluetoothAddress, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            TuningBluetoothDevice = null;
            foreach (var device in _bluetoothAdapter.ConnectedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Here Generation3 maps to Gen3 and any other value to Gen2, the opposite
                    // default of the scan methods.
                    TuningBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new TuningGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new TuningGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                    await TuningBluetoothDevice.InitializeGattStructureAsync(cancellationToken);
                }
            }

            foreach (var device in _bluetoothAdapter.DiscoveredDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress,
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    TuningBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new TuningGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new TuningGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                    await TuningBluetoothDevice.InitializeGattStructureAsync(cancellationToken);
                }
            }

            // Only devices exposing this one service id are listed, and their proxies are stored
            // without GATT initialization.
            var systemConnectedDevices = _bluetoothAdapter.GetSystemConnectedOrPairedDevices(new Guid[]
                { TelitGattIdentifiers.TerminalIoServiceId });

            foreach (var device in systemConnectedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    TuningBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new TuningGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new TuningGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                }
            }

            // On iOS the address is parsed as a Guid, so it must be in Guid form or the
            // constructor throws FormatException. The connect is limited to 20 s by its token.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                IDevice knownDevice;

                using (var cts = new CancellationTokenSource(_timeOutMilliSeconds))
                {
                    knownDevice = await _bluetoothAdapter.ConnectToKnownDeviceAsync(new Guid(bluetoothAddress), default, cts.Token);
                }

                if (knownDevice != null)
                {
                    TuningBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new TuningGen3ChipModuleBluetoothProxy(knownDevice, _logger),
                        _ => new TuningGen2ChipModuleBluetoothProxy(knownDevice, _logger),
                    };
                }
            }
        }

        /// <summary>
        /// Derives the generation from the product's serial number and finds the proxy by its
        /// Bluetooth address.
        /// </summary>
        public Task UpdateConnectedTuningDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);
            return UpdateConnectedTuningDeviceByAddressAsync(registeredProduct.BluetoothAddress, generation, cancellationToken);
        }

        /// <summary>
        /// Same as the registered-product variant, but the caller passes the serial number and
        /// address directly.
        /// </summary>
        public Task UpdateConnectedTuningDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(serialNumber);
            return UpdateConnectedTuningDeviceByAddressAsync(bluetoothAddress, generation, cancellationToken);
        }

        public Task UpdateConnectedXlrDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(serialNumber);
            return UpdateConnectedXlrDeviceByAddressAsync(bluetoothAddress, generation, cancellationToken);
        }

        public Task UpdateConnectedXlrDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default(CancellationToken))
        {
            var generation = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);
            return UpdateConnectedXlrDeviceByAddressAsync(registeredProduct.BluetoothAddress, generation, cancellationToken);
        }

        /// <summary>
        /// Same four-source search as the tuning variant, writing the XLR slot. GATT initialization
        /// here runs without the caller's token.
        /// </summary>
        private async Task UpdateConnectedXlrDeviceByAddressAsync(string bluetoothAddress, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default(CancellationToken))
        {
            XlrBluetoothDevice = null;
            foreach (var device in _bluetoothAdapter.ConnectedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress, StringComparison.InvariantCultureIgnoreCase))
                {
                    XlrBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new XlrGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new XlrGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                    await XlrBluetoothDevice.InitializeGattStructureAsync();
                }
            }

            foreach (var device in _bluetoothAdapter.DiscoveredDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress, StringComparison.InvariantCultureIgnoreCase))
                {
                    XlrBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new XlrGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new XlrGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                    await XlrBluetoothDevice.InitializeGattStructureAsync();
                }
            }

            var systemConnectedDevices =
                _bluetoothAdapter.GetSystemConnectedOrPairedDevices(new[] { TelitGattIdentifiers.TerminalIoServiceId });

            foreach (var device in systemConnectedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), bluetoothAddress, StringComparison.InvariantCultureIgnoreCase))
                {
                    XlrBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new XlrGen3ChipModuleBluetoothProxy(device, _logger),
                        _ => new XlrGen2ChipModuleBluetoothProxy(device, _logger),
                    };
                }
            }

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                IDevice knownDevice;

                using (var cts = new CancellationTokenSource(_timeOutMilliSeconds))
                {
                    knownDevice = await _bluetoothAdapter.ConnectToKnownDeviceAsync(new Guid(bluetoothAddress), default, cts.Token);
                }

                if (knownDevice != null)
                {
                    XlrBluetoothDevice = moduleGenerationVersion switch
                    {
                        ModuleGenerationVersion.Generation3 => new XlrGen3ChipModuleBluetoothProxy(knownDevice, _logger),
                        _ => new XlrGen2ChipModuleBluetoothProxy(knownDevice, _logger),
                    };
                }
            }
        }

        /// <summary>
        /// Checks only the system-connected or paired lists for two different service ids and
        /// compares addresses case-insensitively. Devices known only to the adapter's own lists do
        /// not count.
        /// </summary>
        public bool IsDevicePaired(string address)
        {
            var telitPairedDevices =
                _bluetoothAdapter.GetSystemConnectedOrPairedDevices(new[] { TelitGattIdentifiers.TerminalIoServiceId });

            foreach (var device in telitPairedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), address,
                                                StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            var renesasPairedDevices =
                   _bluetoothAdapter.GetSystemConnectedOrPairedDevices(new[] { RenesasGattIdentifiers.CommunicationServiceId });

            foreach (var device in renesasPairedDevices)
            {
                if (string.Equals(_bluetoothAddressResolveService.GetAddress(device), address,
                                                StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches every subscriber from the four connect and disconnect events; TuningChanged and
        /// XlrChanged keep theirs. GetInvocationList returns a copy, so removing handlers inside
        /// the loop is allowed.
        /// </summary>
        public void RemoveEventHandlers()
        {
            if (TuningDeviceDisconnected != null)
            {
                foreach (var handlerDelegate in TuningDeviceDisconnected.GetInvocationList())
                {
                    TuningDeviceDisconnected -= (EventHandler)handlerDelegate;
                }
            }

            if (TuningDeviceConnected != null)
            {
                foreach (var handlerDelegate in TuningDeviceConnected.GetInvocationList())
                {
                    TuningDeviceConnected -= (EventHandler)handlerDelegate;
                }
            }

            if (XlrDeviceConnected != null)
            {
                foreach (var handlerDelegate in XlrDeviceConnected.GetInvocationList())
                {
                    XlrDeviceConnected -= (EventHandler)handlerDelegate;
                }
            }

            if (XlrDeviceDisconnected != null)
            {
                foreach (var handlerDelegate in XlrDeviceDisconnected.GetInvocationList())
                {
                    XlrDeviceDisconnected -= (EventHandler)handlerDelegate;
                }
            }
        }

        /// <summary>
        /// Returns true at once when already connected and initialized. Otherwise the proxy is
        /// rebuilt from its own address and generation before connecting, so a new proxy object
        /// replaces the old one. If that lookup finds nothing, the slot becomes null, the next
        /// dereference throws, the empty catch swallows it and the ?. in the return yields false.
        /// </summary>
        public async Task<bool> ConnectToTuningDeviceAsync(bool  retry = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (TuningBluetoothDevice == null)
            {
                return false;
            }

            if (TuningBluetoothDevice.Device.State == DeviceState.Connected && TuningBluetoothDevice.IsGattStructureInitialized)
            {
                return true;
            }

            var isGatInitialized = false;

            try
            {
                // The generation is read back from the current proxy's type; anything that is not
                // Gen3 counts as Gen2.
                var moduleGenerationVersion = TuningBluetoothDevice is TuningGen3ChipModuleBluetoothProxy ? ModuleGenerationVersion.Generation3 : ModuleGenerationVersion.Generation2;

                await UpdateConnectedTuningDeviceByAddressAsync(_bluetoothAddressResolveService.GetAddress(TuningBluetoothDevice.Device), moduleGenerationVersion, cancellationToken);

                await _bluetoothAdapter.ConnectToDeviceAsync(TuningBluetoothDevice.Device, new Plugin.BLE.Abstractions.ConnectParameters(false, true), cancellationToken);

                if (TuningBluetoothDevice.Device.State == DeviceState.Connected)
                {
                    isGatInitialized = await TuningBluetoothDevice.InitializeGattStructureAsync(cancellationToken);
                }

                if (isGatInitialized)
                {
                    TuningDeviceConnected?.Invoke(this, EventArgs.Empty);
                }
            }
            catch
            {
            }

            return TuningBluetoothDevice?.Device.State == DeviceState.Connected && isGatInitialized;
        }

        /// <summary>
        /// Mirrors ConnectToTuningDeviceAsync for the XLR slot, but logs caught exceptions instead
        /// of dropping them.
        /// </summary>
        public async Task<bool> ConnectToXlrDeviceAsync(bool retry = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (XlrBluetoothDevice == null)
            {
                return false;
            }

            if (XlrBluetoothDevice.Device.State == DeviceState.Connected &&
                XlrBluetoothDevice.IsGattStructureInitialized)
            {
                return true;
            }

            var isGatInitialized = false;

            try
            {
                var moduleGenerationVersion = XlrBluetoothDevice is XlrGen3ChipModuleBluetoothProxy ? ModuleGenerationVersion.Generation3 : ModuleGenerationVersion.Generation2;

                await UpdateConnectedXlrDeviceByAddressAsync(_bluetoothAddressResolveService.GetAddress(XlrBluetoothDevice.Device), moduleGenerationVersion,
                    cancellationToken);

                await _bluetoothAdapter.ConnectToDeviceAsync(XlrBluetoothDevice.Device, new Plugin.BLE.Abstractions.ConnectParameters(false, true), cancellationToken);

                if (XlrBluetoothDevice.Device.State == DeviceState.Connected)
                {
                    isGatInitialized = await XlrBluetoothDevice.InitializeGattStructureAsync(cancellationToken);
                }

                if (isGatInitialized)
                {
                    XlrDeviceConnected?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in ConnectToXlrDeviceAsync");
            }
            return XlrBluetoothDevice?.Device.State == DeviceState.Connected && isGatInitialized;
        }
        /// <summary>
        /// This async void adapter handler loads the active profile fresh and compares the lost
        /// device's resolved address exactly with each registered product. On a match it resets the
        /// proxy's handshake and GATT flags, which lets the watchdog's reconnect branch act, and
        /// raises the matching event. Slots are not cleared. A null profile throws inside the try
        /// and is only logged.
        /// </summary>
        private async void BluetoothAdapterDeviceDisconnected(object sender, DeviceEventArgs e)
        {
            try
            {
                var activeProfile = await _carProfileRepository.GetActiveCarProfileAsync(true);

                if (activeProfile.HasTuning && _bluetoothAddressResolveService.GetAddress(e.Device) == activeProfile.RegisteredTuningProduct.BluetoothAddress)
                {
                    if (TuningBluetoothDevice != null)
                    {
                        TuningBluetoothDevice.IsSecurityHandshakingInitialized = false;
                    }

                    if (TuningBluetoothDevice != null)
                    {
                        TuningBluetoothDevice.IsGattStructureInitialized = false;
                    }

                    TuningDeviceDisconnected?.Invoke(this, EventArgs.Empty);
                }

                if (activeProfile.HasXlr && _bluetoothAddressResolveService.GetAddress(e.Device) == activeProfile.RegisteredXlrProduct.BluetoothAddress)
                {
                    if (XlrBluetoothDevice != null)
                    {
                        XlrBluetoothDevice.IsSecurityHandshakingInitialized = false;
                    }

                    if (XlrBluetoothDevice != null)
                    {
                        XlrBluetoothDevice.IsGattStructureInitialized = false;
                    }

                    XlrDeviceDisconnected?.Invoke(this, EventArgs.Empty);
                }

                // If the RX and XLR products share an address, XlrDeviceDisconnected fires twice
                // for one disconnect.
                if (activeProfile.HasRx && _bluetoothAddressResolveService.GetAddress(e.Device) == activeProfile.RegisteredRxProduct.BluetoothAddress)
                {
                    if (XlrBluetoothDevice != null)
                    {
                        XlrBluetoothDevice.IsSecurityHandshakingInitialized = false;
                    }

                    if (XlrBluetoothDevice != null)
                    {
                        XlrBluetoothDevice.IsGattStructureInitialized = false;
                    }

                    XlrDeviceDisconnected?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogDebug(ex, "Error in BluetoothAdapterDeviceDisconnected");
            }
        }

        private void BluetoothAdapterDeviceConnected(object sender, DeviceEventArgs e)
        {
        }
    }
}

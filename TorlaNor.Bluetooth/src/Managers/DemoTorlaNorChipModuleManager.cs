/*
 * Stands in for the Bluetooth chip module manager without any radio. Two slots hold the current
 * demo tuning and demo XLR proxies. Scans hand out fresh proxies, connect calls place a demo proxy
 * in its slot, and the slot-specific disconnects empty a slot and raise the matching event.
 * ConnectToTuningDeviceAsync and ConnectToXlrDeviceAsync succeed only while their slot holds a
 * proxy, and each proxy keeps its own in-memory settings.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Bluetooth.Managers
{
    /// <summary>
    /// Chip module manager of the demo mode: it holds a demo tuning and a demo XLR module, which
    /// are always in range and connected, and reads their mapping from the demo car profile.
    /// </summary>
    public class DemoTorlaNorChipModuleManager : IDemoChipModuleManager
    {
        /// <summary>
        /// Kept so that InitAsync, scans and slot refills can build new demo proxies on the same
        /// repository.
        /// </summary>
        private readonly ICarProfilesRepository _carProfileRepository;

        public event EventHandler TuningDeviceDisconnected;
        public event EventHandler TuningDeviceConnected;
        public event EventHandler XlrDeviceDisconnected;
        public event EventHandler XlrDeviceConnected;
        public event EventHandler TuningChanged;
        public event EventHandler XlrChanged;

        /// <summary>
        /// Both slots are filled at construction, so ConnectToTuningDeviceAsync and
        /// ConnectToXlrDeviceAsync return true even before InitAsync is called.
        /// </summary>
        public DemoTorlaNorChipModuleManager(ICarProfilesRepository carProfileRepository)
        {
            _carProfileRepository = carProfileRepository;
            TuningBluetoothDevice = new DemoTuningChipModuleBluetoothProxy(carProfileRepository);
            XlrBluetoothDevice = new DemoXlrChipModuleBluetoothProxy(carProfileRepository);
        }

        public ITuningChipBluetoothProxy TuningBluetoothDevice { get; private set; }

        public IXlrChipBluetoothProxy XlrBluetoothDevice { get; private set; }

        /// <summary>
        /// New demo modules read the demo profile's current mapping.
        /// </summary>
        public Task InitAsync(CancellationToken cancellationToken = default)
        {
            // Replaces even occupied slots, so the old proxies' in-memory settings, such as a set
            // warm-up timer or the limiter flag, are lost; no connected or changed event is
            // raised.
            TuningBluetoothDevice = new DemoTuningChipModuleBluetoothProxy(_carProfileRepository);
            XlrBluetoothDevice = new DemoXlrChipModuleBluetoothProxy(_carProfileRepository);
            return Task.CompletedTask;
        }

        public Task TuningDeviceDisconnectAsync(CancellationToken cancellationToken = default)
        {
            // The null check makes a repeated disconnect a no-op: the event fires only when a
            // proxy was actually removed.
            if (TuningBluetoothDevice != null)
            {
                TuningBluetoothDevice = null;
                TuningDeviceDisconnected?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }

        public Task XlrDeviceDisconnectAsync(CancellationToken cancellationToken = default)
        {
            if (XlrBluetoothDevice != null)
            {
                XlrBluetoothDevice = null;
                XlrDeviceDisconnected?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A scan in demo mode finds the demo module of that kind, whatever the names.
        /// </summary>
        public Task<IList<ITorlaNorBluetoothDevice>> StartScanningForTuningDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default)
        {
            // Each scan builds a new proxy rather than returning the slot's one; the discovery
            // names and generation are ignored, and the list always has exactly one entry.
            return Task.FromResult<IList<ITorlaNorBluetoothDevice>>(new List<ITorlaNorBluetoothDevice> { new DemoTuningChipModuleBluetoothProxy(_carProfileRepository) });
        }

        /// <summary>
        /// The registered product is not read; any value, null included, gives a new demo proxy.
        /// </summary>
        public Task<ITorlaNorBluetoothDevice> StartScanningForTuningDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<ITorlaNorBluetoothDevice>(new DemoTuningChipModuleBluetoothProxy(_carProfileRepository));
        }

        public Task<IList<ITorlaNorBluetoothDevice>> StartScanningForXlrDevicesByDiscoveryNameAsync(IList<string> discoveryNames, ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.Generation3, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IList<ITorlaNorBluetoothDevice>>(new List<ITorlaNorBluetoothDevice> { new DemoXlrChipModuleBluetoothProxy(_carProfileRepository) });
        }

        public Task<ITorlaNorBluetoothDevice> StartScanningForXlrDevicesByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<ITorlaNorBluetoothDevice>(new DemoXlrChipModuleBluetoothProxy(_carProfileRepository));
        }

        public Task UpdateConnectedTuningDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default)
        {
            // ??= keeps an existing proxy and its settings and only refills a slot emptied by a
            // disconnect; the registered product is not read.
            TuningBluetoothDevice ??= new DemoTuningChipModuleBluetoothProxy(_carProfileRepository);
            return Task.CompletedTask;
        }

        public Task UpdateConnectedXlrDeviceByRegisteredProductAsync(IRegisteredProduct registeredProduct, CancellationToken cancellationToken = default)
        {
            XlrBluetoothDevice ??= new DemoXlrChipModuleBluetoothProxy(_carProfileRepository);
            return Task.CompletedTask;
        }

        public Task UpdateConnectedTuningDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default)
        {
            // Serial number and address are ignored; passing null as the product is fine because
            // the target never reads it.
            return UpdateConnectedTuningDeviceByRegisteredProductAsync(null, cancellationToken);
        }

        public Task UpdateConnectedXlrDeviceBySerialNumberAndAddressAsync(string serialNumber, string bluetoothAddress, CancellationToken cancellationToken = default)
        {
            return UpdateConnectedXlrDeviceByRegisteredProductAsync(null, cancellationToken);
        }

        /// <summary>
        /// Every address counts as paired, null included.
        /// </summary>
        public bool IsDevicePaired(string address) => true;

        /// <summary>
        /// A demo module is taken into its slot; any other device cannot be reached in demo mode.
        /// </summary>
        public Task<bool> ConnectToDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default)
        {
            // Pattern matching on the concrete demo types picks the slot, and the proxy replaces
            // the slot's current one without raising a connected event. Example: a scanned tuning
            // proxy is stored, and its warm-up timer of 0 replaces whatever value the old proxy
            // held.
            if (device is DemoTuningChipModuleBluetoothProxy tuning)
                TuningBluetoothDevice = tuning;
            else if (device is DemoXlrChipModuleBluetoothProxy xlr)
                XlrBluetoothDevice = xlr;
            else
                return Task.FromResult(false);
            return Task.FromResult(true);
        }

        public Task<bool> DisconnectDeviceAsync(ITorlaNorBluetoothDevice device, CancellationToken cancellationToken = default)
        {
            // Reports success but leaves both slots filled and raises no event; only the
            // slot-specific disconnect calls empty a slot.
            return Task.FromResult(true);
        }

        public Task<bool> ConnectToTuningDeviceAsync(bool retry = true, CancellationToken cancellationToken = default)
        {
            // After TuningDeviceDisconnectAsync this returns false until InitAsync, a tuning
            // update call or ConnectToDeviceAsync fills the slot again; the retry flag is not
            // used.
            if (TuningBluetoothDevice == null)
                return Task.FromResult(false);
            // The connected event is raised on every successful call, even when the proxy was
            // already in place.
            TuningDeviceConnected?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public Task<bool> ConnectToXlrDeviceAsync(bool retry = true, CancellationToken cancellationToken = default)
        {
            if (XlrBluetoothDevice == null)
                return Task.FromResult(false);
            XlrDeviceConnected?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Dropping the delegates detaches every subscriber of these four events at once; listeners
        /// must subscribe again to be told about later connects or disconnects.
        /// </summary>
        public void RemoveEventHandlers()
        {
            TuningDeviceDisconnected = null;
            TuningDeviceConnected = null;
            XlrDeviceDisconnected = null;
            XlrDeviceConnected = null;
        }

        /// <summary>
        /// Nothing to do, since no address belongs to a real link in demo mode.
        /// </summary>
        public Task DeviceDisconnectAsync(string address, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }
    }
}

/*
 * Simulates a chip module for demonstration: no Bluetooth traffic takes place, and the only state
 * kept is a drive mode with mapping. The constructor starts loading the demo car profile in the
 * background and stores that task. The methods that read or write the drive mode await that task
 * first, so the profile-based default is in place before any caller's value. Most other commands
 * answer at once with fixed success values, null or zero, and several throw
 * NotImplementedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Devices;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Bluetooth
{
    /// <summary>
    /// Represents demonstration mode chip proxy
    /// </summary>
    public abstract class BaseDemoChipModuleBluetoothProxy
    {
        /// <summary>
        /// Car profile service proxy
        /// </summary>
        private readonly ICarProfilesRepository _carProfileRepository;
        
        /// <summary>
        /// Type of device
        /// </summary>
        protected readonly string DeviceType;
        
        /// <summary>
        /// Represents internal app drive mode with mapping state
        /// </summary>
        protected DriveModeWithMapping DriveModeWithMapping;

        /// <summary>
        /// Default constructor. Initializes demonstration chip proxy
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="carProfileRepository"></param>
        protected BaseDemoChipModuleBluetoothProxy(ICarProfilesRepository carProfileRepository, string deviceType = "tuning")
        {
            _carProfileRepository = carProfileRepository;
            DeviceType = deviceType;
            // The task is started here and not awaited, so the constructor returns before the
            // profile has loaded. A fault in InitializeAsync surfaces in whichever method next
            // awaits Initialization.
            Initialization = InitializeAsync();
        }

        private Task Initialization { get; }

        /// <inheritdoc />
        public IDevice Device
        {
            // Each read builds a new DemoDevice, so two reads never return the same instance.
            get { return new DemoDevice(); }
        }

        /// <inheritdoc />
        public bool IsGattStructureInitialized
        {
            // Always reports true, and the setter discards any value written to it.
            get { return true; }
            set { }
        }

        /// <inheritdoc />
        public event MappingChangedEventHandler MappingChanged;
        
        /// <inheritdoc />
        public event OnOffStatusChangedEventHandler? ValetStatusChanged;
        
        /// <inheritdoc />
        public event OnOffStatusChangedEventHandler? LimiterStatusChanged;
        
        /// <inheritdoc />
        public event OnOffStatusChangedEventHandler? AntiTheftStatusChanged;


        /// <summary>
        /// Runs once, from the constructor, with no cancellation token, so nothing outside can
        /// cancel the repository call.
        /// </summary>
        private async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            var selectedCarProfile = await _carProfileRepository.GetDemoActiveCarProfileAsync(true, cancellationToken);
            // A DeviceType of exactly "tuning" reads the tuning product's sport mapping, and any
            // other value reads the RegisteredXlrProduct's. If the profile, the product or its
            // mapping is null, the mapping falls back to 2. For example, a demo profile with no
            // registered tuning product yields Sport with mapping 2.
            var fetchMapping = (DeviceType == "tuning"
                ? selectedCarProfile?.RegisteredTuningProduct?.SportMapping
                : selectedCarProfile?.RegisteredXlrProduct?.SportMapping) ?? 2;
            DriveModeWithMapping = new DriveModeWithMapping()
            {
                DriveMode = DriveMode.Sport, Mapping = fetchMapping
            };
        }
        
        /// <inheritdoc />
        public Task<bool> ClearDeviceListAsync(CancellationToken cancellationToken = default)
        {
            // Answers success at once without awaiting initialization, since it touches no state.
            return Task.FromResult(true);
        }
        /// <inheritdoc />
        public virtual async Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false,
            CancellationToken cancellationToken = default)
        {
            // Awaiting first keeps the still-running initialization from overwriting the value set
            // here. The isRx flag is ignored and the result is always true.
            await Initialization;
            DriveModeWithMapping = driveModeWithMapping;
            return true;
        }

        /// <inheritdoc />
        public async Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false, CancellationToken cancellationToken = default)
        {
            // Returns the profile-based Sport default until a set or disable call replaces it;
            // isRx has no effect.
            await Initialization;
            return DriveModeWithMapping;
        }
        
        /// <inheritdoc />
        public Task<bool> EnableChipAsync(CancellationToken cancellationToken = default)
        {
            // Reports success without changing the drive mode, so after DisableChipAsync the mode
            // stays Eco.
            return Task.FromResult(true);
        }
        
        /// <inheritdoc />
        public async Task<bool> DisableChipAsync(CancellationToken cancellationToken = default)
        {
            await Initialization;
            // Disabling is shown as Eco with mapping 0. It waits for initialization so the Sport
            // default cannot replace it later.
            DriveModeWithMapping = new DriveModeWithMapping {DriveMode = DriveMode.Eco, Mapping = 0};
            return true;
        }
        
        /// <inheritdoc />
        public Task<bool> InitializeGattStructureAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(true);
        }

        /// <inheritdoc />
        public Task<byte[]?> SendBytesWithResponseAsync(byte[] bytes, CancellationToken cancellationToken = default)
        {
            // No response bytes are ever produced, and GetGlobalKeyAsync passes this null through
            // as its key.
            return Task.FromResult<byte[]?>(null);
        }
        
        /// <inheritdoc />
        public Task<int> SendBytesAsync(byte[] bytes, CancellationToken cancellationToken = default)
        {
            // Returns 0 for any input, including null bytes; 0 is the value CarConfigUploader
            // reads as a successful send.
            return Task.FromResult(0);
        }
        
        /// <inheritdoc />
        public Task<byte[]?> SendStringWithResponseAsync(string stringCommand, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<byte[]?>(null);
        }
        
        /// <inheritdoc />
        public Task<bool> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default)
        {
            // The method is not async, so the exception is thrown directly at the call rather than
            // stored in a returned task. The same holds for the other throwing methods in this
            // class.
            throw new NotImplementedException($"{nameof(SaveSmartConfigurationAsync)} in demo mode is not implemented.");
        }
        
        /// <inheritdoc />
        public Task<bool> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(ForceCommunicationToPeripheralAsync)} in demo mode is not implemented.");
        }

        /// <inheritdoc />
        public Task<bool> ForceDisconnectFromPeripheralAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(ForceDisconnectFromPeripheralAsync)} in demo mode is not implemented.");
        }

        /// <inheritdoc />
        public Task<bool> ClearPeripheralBluetootListAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(ClearPeripheralBluetootListAsync)} in demo mode is not implemented.");
        }

        /// <inheritdoc />
        public bool IsSecurityHandshakingInitialized { get; set; } = true;

        /// <inheritdoc />
        public Task SendInitialDiffieHellmanAsync(CancellationToken cancellationToken = default)
        {
            // Completes at once; nothing is sent.
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task<bool> InitializeCommunicationAsync(CancellationToken cancellationToken = default)
        {
            // Reports success with no connection work.
            return Task.FromResult(true);
        }

        /// <summary>
        /// The demo module exchanges no key: like a module that does not answer, the key is null.
        /// </summary>
        public Task<byte[]> GetGlobalKeyAsync(byte[] clientKey, CancellationToken cancellationToken = default)
        {
            return SendBytesWithResponseAsync(clientKey, cancellationToken);
        }

        /// <inheritdoc />
        public Task<bool> SetSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(true);
        }

        /// <inheritdoc />
        public Task<string> GetMacAddressOfPeripheral1Async(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(GetMacAddressOfPeripheral1Async)} in demo mode is not implemented.");
        }

        /// <inheritdoc />
        public Task<bool> SetMacAddressOfPeripheral1Async(string macAddress, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(SetMacAddressOfPeripheral1Async)} in demo mode is not implemented.");
        }

        /// <summary>
        /// The demo module holds no car configuration and takes none: it has no config name and
        /// refuses the config mode.
        /// </summary>
        public Task<bool> SetConfigModeAsync(CancellationToken cancellationToken = default)
        {
            // Returning false makes CarConfigUploader stop with NotInSync before any key exchange
            // or upload.
            return Task.FromResult(false);
        }

        /// <inheritdoc />
        public Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default)
        {
            // CarConfigUploader treats an empty name as no answer, so its retry helper ends with
            // null after its three tries.
            return Task.FromResult(string.Empty);
        }

        /// <inheritdoc />
        public Task<int> SendRawBytesAsync(byte[] bytes, CancellationToken cancellationToken = default)
        {
            // Delegates to SendBytesAsync, so raw sends also return 0.
            return SendBytesAsync(bytes, cancellationToken);
        }
    }
}

using System.Threading.Tasks;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions.Api
{
    /// <summary>
    /// represents the Bluetooth common chip device API.
    /// </summary>
    public interface ICommonChipApi : IBaseBluetoothDevice
    {
        /// <summary>
        /// occurs when mapping changed via chip's BLE peripheral (e.g. app)
        /// </summary>
        event MappingChangedEventHandler MappingChanged;

        /// <summary>
        /// sends the initial Diffie-Hellman handshake
        /// </summary>
        Task SendInitialDiffieHellmanAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes communication with vehicle controller.
        /// </summary>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>
        /// True, if sending of initial command returns success.
        /// </returns>
        /// <exception cref="TorlaNorSdkException">
        /// Bluetooth communication failed.
        /// </exception>
        /// <see cref="ICommonChipApi.SendInitialDiffieHellmanAsync(CancellationToken)"/>
        Task<bool> InitializeCommunicationAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the global key
        /// </summary>
        Task<byte[]> GetGlobalKeyAsync(byte[] clientKey, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the drive mode
        /// </summary>
        Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// reads the drive mode
        /// </summary>
        Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// enables the chip
        /// </summary>
        Task<bool> EnableChipAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// disables the chip
        /// </summary>
        Task<bool> DisableChipAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// clears the devicelist
        /// </summary>
        Task<bool> ClearDeviceListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// clears the peripheral Bluetooth list
        /// </summary>
        Task<bool> ClearPeripheralBluetootListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the smart feature
        /// </summary>
        Task<bool> SetSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the MAC address of peripheral 1
        /// </summary>
        Task<string> GetMacAddressOfPeripheral1Async(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the MAC address of peripheral 1
        /// </summary>
        Task<bool> SetMacAddressOfPeripheral1Async(string macAddress, CancellationToken cancellationToken = default);

        /// <summary>
        /// forces the chip to communicate to peripheral 1
        /// </summary>
        Task<bool> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the config mode - used for uploading configurations
        /// </summary>
        Task<bool> SetConfigModeAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sends raw bytes
        /// </summary>
        Task<int> SendRawBytesAsync(byte[] bytes, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the config name - used for uploading configurations
        /// </summary>
        Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default);
    }
}

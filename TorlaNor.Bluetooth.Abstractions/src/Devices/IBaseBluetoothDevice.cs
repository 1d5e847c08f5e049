using Plugin.BLE.Abstractions.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Abstractions.Devices
{
    /// <summary>
    /// represents the service to send and receive bytes.
    /// </summary>
    public interface IBaseBluetoothDevice
    {
        /// <summary>
        /// represents the BLE device.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// the service method for sending bytes.
        /// </summary>
        Task<byte[]> SendBytesWithResponseAsync(byte[] bytes, CancellationToken cancellationToken = default);

        /// <summary>
        /// send bytes & don't await/require a response.
        /// </summary>
        Task<int> SendBytesAsync(byte[] bytes, CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes the service and characteristic gatt structure.
        /// </summary>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>True, when successful.</returns>
        Task<bool> InitializeGattStructureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// whether or not the gatt structure is initialized.
        /// </summary>
        bool IsGattStructureInitialized { get; set; }

        /// <summary>
        /// whether or not the security handshakiong is initialized.
        /// </summary>
        bool IsSecurityHandshakingInitialized { get; set; }

    }
}

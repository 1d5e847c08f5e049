using System.Threading.Tasks;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions.Devices
{
    /// <summary>
    /// represents the bluetooth device for a telit module.
    /// </summary>
    public interface ITelitBluetoothDevice : ITorlaNorBluetoothDevice, IBaseBluetoothDevice
    {
        /// <summary>
        /// sends a string with response
        /// </summary>
        Task<byte[]> SendStringWithResponseAsync(string stringCommand, CancellationToken cancellationToken = default);
    }
}

using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// Represents the Bluetooth check service
    /// </summary>
    public interface IBluetoothCheckService
    {
        /// <summary>
        /// Checks the requirements for Bluetooth and displays a message if they aren't met.
        /// </summary>
        /// <returns>
        /// True if all requirements are met and false otherwise.
        /// </returns>
        Task<bool> CheckBluetoothWithMessageAsync();
    }
}

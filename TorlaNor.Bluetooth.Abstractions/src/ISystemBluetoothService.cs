using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the service for controlling the system's bluetooth.
    /// </summary>
    public interface ISystemBluetoothService
    {
        /// <summary>
        /// Gets whether the system's bluetooth is enabled.
        /// </summary>
        bool IsBluetoothEnabled { get; }

        /// <summary>
        /// Enables the bluetooth on the system.
        /// </summary>
        bool EnableBluetooth();

        /// <summary>
        /// Opens the phone settings
        /// </summary>
        /// <returns>
        /// True, if the system setting was opened. Otherwise False.
        /// </returns>
        bool OpenAppSettings();

        /// <summary>
        /// Disables the bluetooth on the system.
        /// </summary>
        bool DisableBluetooth();

        /// <summary>
        /// Waits for the system's bluetooth until the state is not "switching on" or "switching off".
        /// </summary>
        Task WaitForBluetoothAsync();

        /// <summary>
        /// Gets whether the system's bluetooth is not authorized.
        /// </summary>
        bool BluetoothNotAuthorized { get; }

    }
}

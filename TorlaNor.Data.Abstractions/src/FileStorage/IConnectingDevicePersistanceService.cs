using System.Threading.Tasks;

namespace TorlaNor.Data.Abstractions.FileStorage
{

    /// <summary>
    /// This interface is used by the Connection to ensure storing a serial number even in between app exits/starts on all plattforms.
    /// </summary>
    public interface IConnectingDevicePersistanceService
    {
        /// <summary>
        /// Returns true, if a connecting deviceInfo exists.
        /// </summary>
        Task<bool> ContainsConnectedDeviceInfoAsync(string serialNumber);

        /// <summary>
        /// Stores the deviceInfo.
        /// </summary>
        Task<bool> StoreConnectedDeviceInfoAsync(ConnectedDeviceInfo deviceInfo);


        /// <summary>
        /// Removes a deviceInfo from the stored persistant file.
        /// </summary>
        Task<bool> RemoveConnectedDeviceInfoAsync(string serialNumber);

        /// <summary>
        /// Returns the stored deviceInfo for the given serial number.
        /// </summary>
        Task<ConnectedDeviceInfo> GetConnectedDeviceInfoAsync(string serialNumber);
    }
}

using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Data.Abstractions.Data;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// Represents a tuning file uploader.
    /// </summary>
    public interface ICarConfigUploader
    {
        /// <summary>
        /// Uploads the tuning file.
        /// </summary>
        /// <param name="chipBleProxy">The tuning BLE device.</param>
        /// <param name="configFile">The tuning file as Base64 encoded string.</param>
        /// <param name="verificationConfigName">The expected configuration name of the tuning file.</param>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>True, if uploading finished successful.</returns>
        /// <exception cref="TorlaNorSdkException">
        /// The tuning file doesn't fit to the connected tuning module or another
        /// Bluetooth communication error occured.
        /// </exception>
        Task<bool> UploadCarConfiguration(ICommonChipApi chipBleProxy, string configFile, string verificationConfigName, CancellationToken cancellationToken = default);
    }
}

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
        /// <param name="uploadProgress">Receives the share of packages sent (0..1).</param>
        /// <param name="ignoreDevice">When the device gives no config name, return IgnoreConfigNameFromDevice instead of uploading.</param>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>InSync when the device holds the verification config (already or after the upload).</returns>
        /// <exception cref="TorlaNorSdkException">
        /// The tuning file doesn't fit to the connected tuning module or another
        /// Bluetooth communication error occured.
        /// </exception>
        Task<CarConfigUploadStatus> UploadCarConfiguration(ICommonChipApi chipBleProxy, string configFile, string verificationConfigName, System.IProgress<double> uploadProgress, bool ignoreDevice = false, CancellationToken cancellationToken = default);
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Data;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;

namespace TorlaNor.Data.Abstractions.BackendClientV2
{
    /// <summary>
    /// Car data and software files require the token from GetApiTokenAsync; the serial-number-only
    /// overloads take no token.
    /// </summary>
    public interface IBackendDataServiceV2
    {
        /// <summary>
        /// Get the API-Token that is needed to receive car data.
        /// </summary>
        Task<ApiToken> GetApiTokenAsync(string serialNumber, CancellationToken cancellationToken = default);

        
        /// <summary>
        /// Get the car data for the specified serial number.
        /// </summary>
        Task<Tuple<CarData, string>> GetCarDataAsync(string serialNumber, string apiToken, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// The second tuple item carries a string next to the car data, and callers should inspect
        /// it when the first item is null.
        /// </summary>
        Task<Tuple<CarData, string>> GetCarDataAsync(string serialNumber, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Returns the ConnectivityFile for a specific TorlaNor product.
        /// </summary>
        Task<ICarSoftwareData> GetCarSoftwareDataAsync(string softwareFileName, string motorIdTorlaNor, string apiToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends a Software-Installation Report to the backend with the specified serial number for authorization.
        /// </summary>
        Task<bool> SendSoftwareInstallationReportAsync(string serialNumber, ReportData reportData, CancellationToken cancellationToken = default);

        
        /// <summary>
        /// Sends a Software-Installation Report to the backend with the specified ApiToken for authorization.
        /// </summary>
        Task<bool> SendSoftwareInstallationReportAsync(ReportData reportData, string apiToken, CancellationToken cancellationToken = default);
        

        /// <summary>
        /// Returns the latest OBD version-code for the given language.
        /// </summary>
        Task<Tuple<int?, string>> GetLatestObdCodesVersionAsync(string apiToken, string languageCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns all the latest OBD translations from the backend service
        /// </summary>
        Task<Tuple<ObdErrorList, string>> GetLatestObdCodesAsync(string apiToken, string languageCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns information about the sales opportunity in combo with TuningXLR for a specified Device, referenced by its serial number.
        /// </summary>
        Task<bool> CanDistributorSellComboTuningXlrAsync(string serialNumber, CancellationToken cancellationToken = default);
    }
}

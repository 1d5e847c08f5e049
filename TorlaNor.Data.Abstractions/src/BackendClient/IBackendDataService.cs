/*
 * Declares asynchronous backend lookups keyed by a device serial number: car data, car software
 * data for a given car id, and whether the distributor can sell the combo tuning XLR.
 */
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.Abstractions.BackendClient
{
    public interface IBackendDataService
    {
        Task<ICarData> GetCarDataAsync(string serialNumber, CancellationToken cancellationToken = default);
        Task<ICarSoftwareData> GetCarSoftwareDataAsync(string serialNumber, string carId, CancellationToken cancellationToken = default);
        Task<bool> CanDistributorSellComboTuningXlrAsync(string serialNumber, CancellationToken cancellationToken = default);
    }
}

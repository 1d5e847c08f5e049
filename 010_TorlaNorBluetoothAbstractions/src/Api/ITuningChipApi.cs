using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions.Devices;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions.Api
{
    /// <summary>
    /// represents the Bluetooth tuning chip device API.
    /// </summary>
    public interface ITuningChipApi : ICommonChipApi, IBaseBluetoothDevice
    {
        /// <summary>
        /// gets the coolant temperature
        /// </summary>
        Task<int?> GetCoolantTemperatureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the coolant temperature
        /// </summary>
        Task<bool> SetCoolantTemperatureAsync(int temp, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the oil temperature
        /// </summary>
        Task<int?> GetOilTemperatureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the oil temperature
        /// </summary>
        Task<bool> SetOilTemperatureAsync(int temp, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the warm-up coundown timer
        /// </summary>
        Task<int> GetWarmUpTimerCountdownAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the warm-up timer
        /// </summary>
        Task<int> GetWarmUpTimerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the warm-up timer
        /// </summary>
        Task<bool> SetWarmUpTimerAsync(int timeout, CancellationToken cancellationToken = default);

        /// <summary>
        /// saves the warm-up timer
        /// </summary>
        Task<bool> SaveWarmUpTimerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// cancels the warm-up timer
        /// </summary>
        Task<bool> CancelWarmUpTimerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the OBD confirmend errors
        /// </summary>
        Task<string> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default);
    }
}

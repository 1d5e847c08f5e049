using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions.Devices;
using System.Threading;
using System;
using TorlaNor.Abstractions.Types;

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
        Task<bool> SetCoolantThresholdTemperatureAsync(int temp, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the oil temperature
        /// </summary>
        Task<int?> GetOilTemperatureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the oil temperature
        /// </summary>
        Task<bool> SetOilThresholdTemperatureAsync(int temp, CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the warm-up coundown timer
        /// </summary>
        Task<int?> GetWarmUpTimerCountdownAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// gets which warm-up condition delays the tuning, with its current value and threshold,
        /// or only the type; null when none is pending
        /// </summary>
        Task<Tuple<WarmupTimerType, int?, int?>> GetWarmupTimerTypeAsync(bool returnOnlyTimerType = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the warm-up condition the module waits for
        /// </summary>
        Task<bool> SetWarmUpTimerTypeAsync(WarmupTimerType warmupTimerType);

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
        Task<IEnumerable<string>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// gets the communication status of the OBD dongle peripheral
        /// </summary>
        Task<PeripheralCommunicationStatus> GetObdPeripheralCommunicationStatusAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the name of the OBD dongle peripheral
        /// </summary>
        Task<bool> SetObdDonglePeripheralNameAsync(string name = "Carista", CancellationToken cancellationToken = default);

        /// <summary>
        /// disables the OBD dongle peripheral
        /// </summary>
        Task<bool> DisableObdDonglePeripheralAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the number of ignored OBD errors
        /// </summary>
        Task<bool> SetIgnoredErrorsNumberAsync(int noOfErrors, CancellationToken cancellationToken = default);

        /// <summary>
        /// forces the chip to disconnect from its peripheral
        /// </summary>
        Task<bool> ForceDisconnectFromPeripheralAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// saves the Smart configuration
        /// </summary>
        Task<bool> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default);
    }
}

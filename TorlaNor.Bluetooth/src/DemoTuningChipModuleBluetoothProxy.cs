/*
 * Tuning module API without a radio, for demo mode: calls complete synchronously with fixed
 * answers. The only state kept is the warm-up timer value, held per instance, so replacing the
 * proxy resets it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Types;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Bluetooth
{
    /// <summary>
    /// Demonstration tuning module: drive mode, on/off and fine tuning come from the base; the
    /// warm-up timer is held in memory. No engine runs, so no warm-up is pending, no OBD data or
    /// errors exist, and no OBD dongle is connected.
    /// </summary>
    public class DemoTuningChipModuleBluetoothProxy : BaseDemoChipModuleBluetoothProxy, ITuningChipBluetoothProxy
    {
        /// <summary>
        /// Starts at 0; set only by SetWarmUpTimerAsync and read only by GetWarmUpTimerAsync.
        /// </summary>
        private int _warmUpTimer;

        public DemoTuningChipModuleBluetoothProxy(ICarProfilesRepository carProfileRepository)
            : base(carProfileRepository, "tuning")
        {
        }

        /// <summary>
        /// Null because no sensor reading exists; callers must handle an unknown temperature.
        /// </summary>
        public Task<int?> GetCoolantTemperatureAsync(CancellationToken cancellationToken = default) => Task.FromResult<int?>(null);

        public Task<int?> GetOilTemperatureAsync(CancellationToken cancellationToken = default) => Task.FromResult<int?>(null);

        /// <summary>
        /// Threshold setters report success but store nothing, so the temperature getters still
        /// return null.
        /// </summary>
        public Task<bool> SetCoolantThresholdTemperatureAsync(int temp, CancellationToken cancellationToken = default) => Task.FromResult(true);

        public Task<bool> SetOilThresholdTemperatureAsync(int temp, CancellationToken cancellationToken = default) => Task.FromResult(true);

        /// <summary>
        /// Always 0 and unrelated to _warmUpTimer: setting a 90-second timer still reads back a
        /// countdown of 0.
        /// </summary>
        public Task<int?> GetWarmUpTimerCountdownAsync(CancellationToken cancellationToken = default) => Task.FromResult<int?>(0);

        public Task<int> GetWarmUpTimerAsync(CancellationToken cancellationToken = default) => Task.FromResult(_warmUpTimer);

        /// <summary>
        /// Any int is stored as given, with no range check, and reported as success.
        /// </summary>
        public Task<bool> SetWarmUpTimerAsync(int timeout, CancellationToken cancellationToken = default)
        {
            _warmUpTimer = timeout;
            return Task.FromResult(true);
        }

        public Task<bool> SaveWarmUpTimerAsync(CancellationToken cancellationToken = default) => Task.FromResult(true);

        /// <summary>
        /// Cancelling leaves _warmUpTimer unchanged, so a value set before still reads back.
        /// </summary>
        public Task<bool> CancelWarmUpTimerAsync(CancellationToken cancellationToken = default) => Task.FromResult(true);

        /// <summary>Null: no warm-up is pending on the demo module.</summary>
        public Task<Tuple<WarmupTimerType, int?, int?>> GetWarmupTimerTypeAsync(bool returnOnlyTimerType = false, CancellationToken cancellationToken = default)
            => Task.FromResult<Tuple<WarmupTimerType, int?, int?>>(null);

        /// <summary>
        /// The type is dropped, so GetWarmupTimerTypeAsync keeps returning null.
        /// </summary>
        public Task<bool> SetWarmUpTimerTypeAsync(WarmupTimerType warmupTimerType) => Task.FromResult(true);

        /// <summary>
        /// A fresh empty list on every call, so no confirmed errors are ever reported and no list
        /// is shared between callers.
        /// </summary>
        public Task<IEnumerable<string>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<IEnumerable<string>>(new List<string>());

        public Task<PeripheralCommunicationStatus> GetObdPeripheralCommunicationStatusAsync(CancellationToken cancellationToken = default)
            => Task.FromResult(PeripheralCommunicationStatus.NotConnected);

        /// <summary>
        /// Accepted and discarded.
        /// </summary>
        public Task<bool> SetIgnoredErrorsNumberAsync(int noOfErrors, CancellationToken cancellationToken = default) => Task.FromResult(true);

        public Task<bool> SetObdDonglePeripheralNameAsync(string name = "Carista", CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(SetObdDonglePeripheralNameAsync)} in demo mode is not implemented.");
        }

        public Task<bool> DisableObdDonglePeripheralAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(DisableObdDonglePeripheralAsync)} in demo mode is not implemented.");
        }
    }
}

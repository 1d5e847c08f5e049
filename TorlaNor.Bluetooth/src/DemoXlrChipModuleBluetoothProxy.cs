/*
 * XLR module API without a radio, for demo mode. Three in-memory flags make the limiter,
 * anti-theft and valet toggles read back what was last set, while learning, list clearing and time
 * sync only report success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Bluetooth
{
    /// <summary>
    /// Demonstration XLR module: drive mode and on/off come from the base; limiter, anti-theft and
    /// valet are held in memory, learning and time sync succeed, and no controller is paired.
    /// </summary>
    public class DemoXlrChipModuleBluetoothProxy : BaseDemoChipModuleBluetoothProxy, IXlrChipBluetoothProxy
    {
        /// <summary>
        /// All three flags start false and belong to this instance only; the manager's InitAsync or
        /// a new scan result yields a proxy with all of them off again.
        /// </summary>
        private bool _limiterEnabled;
        private bool _antiTheftEnabled;
        private bool _valetEnabled;

        public DemoXlrChipModuleBluetoothProxy(ICarProfilesRepository carProfileRepository)
            : base(carProfileRepository, "xlr")
        {
        }

        /// <summary>
        /// Both learning calls succeed at once and change no stored state.
        /// </summary>
        public Task<bool> ActivateMinLearningAsync(CancellationToken cancellationToken = default) => Task.FromResult(true);

        public Task<bool> ActivateMaxLearningAsync(CancellationToken cancellationToken = default) => Task.FromResult(true);

        /// <summary>
        /// Nullable in the API, but here never null: it returns the stored flag.
        /// </summary>
        public Task<bool?> IsLimiterEnabledAsync(CancellationToken cancellationToken = default) => Task.FromResult<bool?>(_limiterEnabled);

        /// <summary>
        /// Each setter stores the value and reports true, so a false result never occurs in demo
        /// mode.
        /// </summary>
        public Task<bool> SetLimiterModeAsync(bool limiterEnabled, CancellationToken cancellationToken = default)
        {
            _limiterEnabled = limiterEnabled;
            return Task.FromResult(true);
        }

        public Task<bool> IsAntiTheftEnabledAsync(CancellationToken cancellationToken = default) => Task.FromResult(_antiTheftEnabled);

        public Task<bool> SetAntiTheftModeAsync(bool antiTheftEnabled, CancellationToken cancellationToken = default)
        {
            _antiTheftEnabled = antiTheftEnabled;
            return Task.FromResult(true);
        }

        public Task<bool> IsValetEnabledAsync(CancellationToken cancellationToken = default) => Task.FromResult(_valetEnabled);

        public Task<bool> SetValetModeAsync(bool valetEnabled, CancellationToken cancellationToken = default)
        {
            _valetEnabled = valetEnabled;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Nothing is cleared; the call only succeeds.
        /// </summary>
        public Task<bool> ClearBluetoothListAsync(CancellationToken cancellationToken = default) => Task.FromResult(true);

        /// <summary>
        /// The given time is ignored; no clock exists to sync.
        /// </summary>
        public Task<bool> SyncTimeWithControllerAsync(DateTime currentDateTime, CancellationToken cancellationToken = default) => Task.FromResult(true);

        public Task<bool> SetControllerPeripheralNameAsync(string name = "remote", CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(SetControllerPeripheralNameAsync)} in demo mode is not implemented.");
        }

        public Task<bool> DisableControllerPeripheralAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException($"{nameof(DisableControllerPeripheralAsync)} in demo mode is not implemented.");
        }
    }
}

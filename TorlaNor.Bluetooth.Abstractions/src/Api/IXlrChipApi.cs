using System;
using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions.Devices;
using System.Threading;

namespace TorlaNor.Bluetooth.Abstractions.Api
{
    /// <summary>
    /// represents the Bluetooth XLR chip device API.
    /// </summary>
    public interface IXlrChipApi : ICommonChipApi, IBaseBluetoothDevice
    {
        /// <summary>
        /// occurs when the valet status changed
        /// </summary>
        event OnOffStatusChangedEventHandler ValetStatusChanged;

        /// <summary>
        /// occurs when the limiter status changed
        /// </summary>
        event OnOffStatusChangedEventHandler LimiterStatusChanged;

        /// <summary>
        /// occurs when the anti-theft status changed
        /// </summary>
        event OnOffStatusChangedEventHandler AntiTheftStatusChanged;

        /// <summary>
        /// activates the minimum learning
        /// </summary>
        Task<bool> ActivateMinLearningAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// activates the maximum learning
        /// </summary>
        Task<bool> ActivateMaxLearningAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// saves the Smart configuration
        /// </summary>
        Task<bool> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// checks whether the limiter is enabled
        /// </summary>
        Task<bool?> IsLimiterEnabledAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the limiter on or off
        /// </summary>
        Task<bool> SetLimiterModeAsync(bool limiterEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// checks whether the anti-theft function is enabled
        /// </summary>
        Task<bool> IsAntiTheftEnabledAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the anti-theft mode
        /// </summary>
        Task<bool> SetAntiTheftModeAsync(bool antiTheftEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the valet mode
        /// </summary>
        Task<bool> SetValetModeAsync(bool valetEnabled, CancellationToken cancellationToken = default);

        /// <summary>
        /// checks whether the valet mode is enabled
        /// </summary>
        Task<bool> IsValetEnabledAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// sets the name of Bluetooth peripheral 1
        /// </summary>
        Task<bool> SetControllerPeripheralNameAsync(string name = "remote", CancellationToken cancellationToken = default);

        /// <summary>
        /// clears the Bluetooth list
        /// </summary>
        Task<bool> ClearBluetoothListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// syncs the time with the controller
        /// </summary>
        Task<bool> SyncTimeWithControllerAsync(DateTime currentDateTime, CancellationToken cancellationToken = default);

        /// <summary>
        /// disables the controller peripheral
        /// </summary>
        Task<bool> DisableControllerPeripheralAsync(CancellationToken cancellationToken = default);
    }
}

/*
 * Declares a get and save pair for each user setting: automatic updates, system and app theme,
 * ignored OBD codes, temperature unit, the smart warmup timer and its limiter, the limiter, valet
 * and anti-theft. Every Save returns a bool, and every method is asynchronous and cancellable.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Types;

namespace TorlaNor.Data.Abstractions.Data
{
    public interface ITorlaNorSettingsFacade 
    {   
        /// <summary>
        /// Boolean settings come back as bool?, so callers must handle null as well as true and
        /// false.
        /// </summary>
        Task<bool?> GetAutomaticUpdateEnabledSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveAutomaticUpdateEnabledSettingAsync(bool automaticUpdatesEnabled, CancellationToken cancellationToken = default);
       
        /// <summary>
        /// Both theme settings store a single isDark flag, so the system theme and the app theme
        /// are kept apart only by which pair is called.
        /// </summary>
        Task<bool?> GetSystemThemeSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveSystemThemeSettingAsync(bool isDark, CancellationToken cancellationToken = default);

        Task<bool?> GetAppThemeSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveAppThemeSettingAsync(bool isDark, CancellationToken cancellationToken = default);

        /// <summary>
        /// Ignored OBD codes are saved and read back as a whole list of strings, not added one by
        /// one.
        /// </summary>
        Task<IList<string>> GetIgnoreObdCodeSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveIgnoreObdCodeSettingAsync(IList<string> ignoredCodes, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the flags, the temperature unit comes back as a non-nullable TemperatureUnit
        /// value.
        /// </summary>
        Task<TemperatureUnit> GetTemperatureUnitSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveTemperatureUnitSettingAsync(TemperatureUnit temperatureUnit, CancellationToken cancellationToken = default);

        Task<bool?> GetSmartWarmupTimerEnabledSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveSmartWarmupTimerEnabledSettingAsync(bool smartWarmupTimerEnabled, CancellationToken cancellationToken = default);

        Task<bool?> GetEnableLimiterDuringSmartWarmupTimerSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveEnableLimiterDuringSmartWarmupTimerSettingAsync(bool enableLimiterDuringSmartWarmupTimer, CancellationToken cancellationToken = default);
        Task<bool?> GetLimiterActivatedSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveLimiterActivatedSettingAsync(bool limiterActivated, CancellationToken cancellationToken = default);

        Task<bool?> GetValetActivatedSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveValetActivatedSettingAsync(bool valetActivated, CancellationToken cancellationToken = default);

        Task<bool?> GetAntiTheftActivatedSettingAsync(CancellationToken cancellationToken = default);
        Task<bool> SaveAntiTheftActivatedSettingAsync(bool antiTheftActivated, CancellationToken cancellationToken = default);
    }
}

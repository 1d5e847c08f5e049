/*
 * Persists app settings as string key/value rows in one SQLite table and exposes them as typed
 * get/save pairs. Each pair names its row through a StorageKeys constant and goes through
 * GetGenericSettingAsync or SaveGenericSettingAsync, which turn values into text with ToString and
 * back through ConvertHelpers.TryConvertValue. Saving ends in SaveItemAsync, which inserts a new
 * row or updates the existing one for that key. Every method uses the static connection, so the
 * constructor must have opened it and created the table before any call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorlaNor.Abstractions.Types;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.XForms.LocalStorage.Models;
using TorlaNor.Abstractions.Localization;
using SQLite;

namespace TorlaNor.Data.XForms.LocalStorage
{
    public class TorlaNorSettingsFacade : ITorlaNorSettingsFacade
    {
        private readonly ILocalizationService _localizationService;
        /// <summary>
        /// Static, so all instances share one connection, and each newly built instance replaces it
        /// with one for its own path.
        /// </summary>
        private static SQLiteAsyncConnection _dbConnection;

        /// <summary>
        /// Constructor TorlaNorSettingsFacade
        /// </summary>
        public TorlaNorSettingsFacade(string fullDatabasePath, ILocalizationService localizationService)
        {
            _localizationService = localizationService;
            // The second argument makes sqlite-net store DateTime values as ticks.
            _dbConnection = new SQLiteAsyncConnection(fullDatabasePath, true);
            // Blocks until the table exists so no read or save can run before it; CreateTableAsync
            // leaves an existing table and its rows in place.
            _dbConnection.CreateTableAsync<Setting>().Wait();
        }

        #region Automatic Update Setting

        /// <summary>
        /// Get true if Automatic Update should be enabled; false otherwise.
        /// </summary>
        /// <returns>Returns true if Automatic Update should be enabled; false otherwise.</returns>
        public Task<bool?> GetAutomaticUpdateEnabledSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            // Returns null when the setting was never saved, so callers can tell that apart from a
            // stored false.
            return GetGenericSettingAsync<bool?>(StorageKeys.AutomaticUpdateEnabledSetting, cancellationToken);
        }

        /// <summary>
        /// Save the current Automatic Update setting.
        /// </summary>
        /// <param name="automaticUpdatesEnabled">When true, AutomaticUpdates should be enabled; otherwise false.</param>
        /// <returns>True if saved successfully; false otherwise.</returns>
        public Task<bool> SaveAutomaticUpdateEnabledSettingAsync(bool automaticUpdatesEnabled, CancellationToken cancellationToken = new CancellationToken())
        {
            // bool.ToString stores the text "True" or "False".
            return SaveGenericSettingAsync(StorageKeys.AutomaticUpdateEnabledSetting, automaticUpdatesEnabled, cancellationToken);
        }

        #endregion

        #region SystemTheme Setting

        public Task<bool?> GetSystemThemeSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.UseSystemThemeSetting, cancellationToken);
        }

        /// <summary>
        /// Stores the isDark flag under UseSystemThemeSetting; GetSystemThemeSettingAsync returns
        /// null until a value has been saved.
        /// </summary>
        public Task<bool> SaveSystemThemeSettingAsync(bool isDark, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.UseSystemThemeSetting, isDark, cancellationToken);
        }

        public Task<bool?> GetAppThemeSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.UseAppThemeSetting, cancellationToken);
        }

        public Task<bool> SaveAppThemeSettingAsync(bool isDark, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.UseAppThemeSetting, isDark, cancellationToken);
        }

        #endregion

        #region Ignore OBD Codes Setting
        /// <summary>
        /// A missing row gives an empty list, a stored JSON array such as ["A","B"] gives those two
        /// strings, and a stored "null" gives null.
        /// </summary>
        public async Task<IList<string>> GetIgnoreObdCodeSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            var ignoreCodesString = await GetGenericSettingAsync<string>(StorageKeys.IgnoreObdCodesSetting, cancellationToken);
            if (ignoreCodesString == null)
            {
                return new List<string>();
            }
            var result = JsonConvert.DeserializeObject<List<string>>(ignoreCodesString);
            return result;
        }

        public Task<bool> SaveIgnoreObdCodeSettingAsync(IList<string> ignoredCodes, CancellationToken cancellationToken = new CancellationToken())
        {
            // A null list serializes to "null", which the getter reads back as null rather than as
            // an empty list.
            var codes = JsonConvert.SerializeObject(ignoredCodes);
            return SaveGenericSettingAsync(StorageKeys.IgnoreObdCodesSetting, codes, cancellationToken);
        }

        #endregion

        #region TemperatureUnit Setting

        public async Task<TemperatureUnit> GetTemperatureUnitSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            var temperatureUnitString = await GetGenericSettingAsync<string>(StorageKeys.TemperatureUnitSetting, cancellationToken);

            // Matching is case-insensitive, so "f" also gives Fahrenheit; a missing row (null) or
            // any other text falls back to GetDefaultTemperatureUnit.
            return temperatureUnitString?.ToUpper() == "F" ?
                TemperatureUnit.Fahrenheit :
                temperatureUnitString?.ToUpper() == "C" ?
                    TemperatureUnit.Celsius :
                    GetDefaultTemperatureUnit();
        }

        public Task<bool> SaveTemperatureUnitSettingAsync(TemperatureUnit temperatureUnit, CancellationToken cancellationToken = new CancellationToken())
        {
            // Every unit other than Fahrenheit is saved as "C".
            var temperatureUnitString = temperatureUnit == TemperatureUnit.Fahrenheit ? "F" : "C";

            return SaveGenericSettingAsync(StorageKeys.TemperatureUnitSetting, temperatureUnitString, cancellationToken);
        }

        #endregion

        #region Smart Feature "Smart Warmup / Cooldown Settings"

        public Task<bool?> GetSmartWarmupTimerEnabledSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.SmartWarmupTimerEnabledSetting, cancellationToken);
        }

        public Task<bool> SaveSmartWarmupTimerEnabledSettingAsync(bool smartWarmupTimerEnabled, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.SmartWarmupTimerEnabledSetting, smartWarmupTimerEnabled, cancellationToken);
        }

        public Task<bool?> GetEnableLimiterDuringSmartWarmupTimerSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.EnableLimiterDuringSmartWarmupTimerSettings, cancellationToken);
        }

        public Task<bool> SaveEnableLimiterDuringSmartWarmupTimerSettingAsync(bool enableLimiterDuringSmartWarmupTimer, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.EnableLimiterDuringSmartWarmupTimerSettings, enableLimiterDuringSmartWarmupTimer, cancellationToken);
        }
        #endregion

        #region Smart Feature "Limiter Settings"

        /// <summary>
        /// Like the other flag settings, it is stored as "True" or "False" and read back as null
        /// when never saved.
        /// </summary>
        public Task<bool?> GetLimiterActivatedSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.LimiterEnabledSetting, cancellationToken);
        }

        public Task<bool> SaveLimiterActivatedSettingAsync(bool limiterActivated, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.LimiterEnabledSetting, limiterActivated, cancellationToken);
        }
        #endregion

        #region Smart Feature "Valet Settings"

        public Task<bool?> GetValetActivatedSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.ValetEnabledSetting, cancellationToken);
        }

        public Task<bool> SaveValetActivatedSettingAsync(bool valetActivated, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.ValetEnabledSetting, valetActivated, cancellationToken);
        }
        #endregion

        #region Smart Feature "Anti Theft Settings"

        public Task<bool?> GetAntiTheftActivatedSettingAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return GetGenericSettingAsync<bool?>(StorageKeys.AntiTheftEnabledSettings, cancellationToken);
        }

        public Task<bool> SaveAntiTheftActivatedSettingAsync(bool antiTheftActivated, CancellationToken cancellationToken = new CancellationToken())
        {
            return SaveGenericSettingAsync(StorageKeys.AntiTheftEnabledSettings, antiTheftActivated, cancellationToken);
        }
        #endregion

        /// <summary>
        /// A missing row returns default(T), which is null for the bool? and string callers;
        /// otherwise the value from TryConvertValue is returned without checking whether the
        /// conversion succeeded.
        /// </summary>
        private async Task<T> GetGenericSettingAsync<T>(string settingName, CancellationToken cancellationToken = new CancellationToken())
        {
            var setting = await GetItemAsync(settingName, cancellationToken);
            if (setting != null)
            {
                ConvertHelpers.TryConvertValue<T>(setting.Value, out var result);

                return result;
            }
            return default(T);
        }
        /// <summary>
        /// Description is left null, so an update over an existing row clears any description that
        /// row had.
        /// </summary>
        private async Task<bool> SaveGenericSettingAsync<T>(string settingName, T value, CancellationToken cancellationToken = new CancellationToken())
        {
            return await SaveItemAsync(new Setting
            {
                Key = settingName,
                Value = value.ToString()
            },
            cancellationToken);
        }

        /// <summary>
        /// sqlite-net turns the Where lambda into a SQL filter, and FirstOrDefaultAsync yields null
        /// when no row has the key.
        /// </summary>
        public async Task<Setting> GetItemAsync(string key, CancellationToken cancellationToken = new CancellationToken())
        {
            return await _dbConnection.Table<Setting>().Where(i => i.Key == key).FirstOrDefaultAsync();
        }

        public async Task<bool> SaveItemAsync(Setting item, CancellationToken cancellationToken = new CancellationToken())
        {
            // With no row for the key it inserts, otherwise it updates the row whose Key primary
            // key matches; the result is true when the call reports at least one changed row. For
            // example, saving LimiterEnabledSetting twice inserts on the first call and updates on
            // the second.
            var possibleSetting = await _dbConnection.Table<Setting>().Where(i => i.Key != null && i.Key == item.Key).FirstOrDefaultAsync();
            return possibleSetting == null ?
                await _dbConnection.InsertAsync(item) > 0 :
                await _dbConnection.UpdateAsync(item) > 0;

        }

        /// <summary>
        /// Exceptions from reading the current culture's region are caught, and Celsius is
        /// returned.
        /// </summary>
        private TemperatureUnit GetDefaultTemperatureUnit()
        {
            try
            {
                var currentCountry = new System.Globalization.RegionInfo(_localizationService.GetCurrentCultureInfo().LCID);
            }
            catch
            {
            }

            return TemperatureUnit.Celsius;
        }

        /// <summary>
        /// Each key equals its constant's name through nameof; for example, LimiterEnabledSetting
        /// is stored under "LimiterEnabledSetting". Renaming a constant changes the stored key, so
        /// rows saved under the old name are no longer found.
        /// </summary>
        private static class StorageKeys
        {
            public const string AutomaticUpdateEnabledSetting = nameof(AutomaticUpdateEnabledSetting);
            public const string UseSystemThemeSetting = nameof(UseSystemThemeSetting);
            public const string UseAppThemeSetting = nameof(UseAppThemeSetting);
            public const string IgnoreObdCodesSetting = nameof(IgnoreObdCodesSetting);
            public const string TemperatureUnitSetting = nameof(TemperatureUnitSetting);
            public const string SmartWarmupTimerEnabledSetting = nameof(SmartWarmupTimerEnabledSetting);
            public const string EnableLimiterDuringSmartWarmupTimerSettings = nameof(EnableLimiterDuringSmartWarmupTimerSettings);
            public const string LimiterEnabledSetting = nameof(LimiterEnabledSetting);
            public const string ValetEnabledSetting = nameof(ValetEnabledSetting);
            public const string AntiTheftEnabledSettings = nameof(AntiTheftEnabledSettings);
        }
    }
}

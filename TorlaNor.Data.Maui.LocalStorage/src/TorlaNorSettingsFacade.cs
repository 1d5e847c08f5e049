/*
 * Stores app settings as string rows in a SQLite Setting table and reads them back as typed
 * values. Each public Get/Save pair names a key from StorageKeys and goes through
 * GetGenericSettingAsync, which converts the stored string with ConvertHelpers, or
 * SaveGenericSettingAsync, which stores value.ToString(). Both end in GetItemAsync and
 * SaveItemAsync, which query the table by key and insert or update. The constructor opens the
 * connection and creates the table before any of these run.
 */
using TorlaNor.Abstractions.Localization;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using TorlaNor.Abstractions.Types;


namespace TorlaNor.Data.Maui.LocalStorage;
public class TorlaNorSettingsFacade : ITorlaNorSettingsFacade
{
  /// <summary>
  /// Static, so all instances share one connection; each constructor call replaces it, and earlier
  /// instances then use the newest path.
  /// </summary>
  private static SQLite.SQLiteAsyncConnection _dbConnection;
  private readonly ILocalizationService _localizationService;
  public TorlaNorSettingsFacade(string fullDatabasePath, ILocalizationService localizationService)
  {
    _localizationService = localizationService;
    _dbConnection = new SQLite.SQLiteAsyncConnection(fullDatabasePath);
    // Wait blocks the constructor until table creation has finished, so no query can run before
    // the table exists.
    _dbConnection.CreateTableAsync<Setting>().Wait();
  }
  public Task<bool?> GetAutomaticUpdateEnabledSettingAsync(CancellationToken cancellationToken = default)
  {
    // The nullable result lets a missing row come back as null, apart from a stored false.
    return GetGenericSettingAsync<bool?>(StorageKeys.AutomaticUpdateEnabledSetting, cancellationToken);
  }

  public Task<bool> SaveAutomaticUpdateEnabledSettingAsync(bool automaticUpdatesEnabled, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.AutomaticUpdateEnabledSetting, automaticUpdatesEnabled, cancellationToken);
  }

  public Task<bool?> GetSystemThemeSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.UseSystemThemeSetting, cancellationToken);
  }

  public Task<bool> SaveSystemThemeSettingAsync(bool isDark, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.UseSystemThemeSetting, isDark, cancellationToken);
  }
  public Task<bool?> GetAppThemeSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.UseAppThemeSetting, cancellationToken);
  }

  public Task<bool> SaveAppThemeSettingAsync(bool isDark, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.UseAppThemeSetting, isDark, cancellationToken);
  }
  /// <summary>
  /// A missing row reads as an empty list.
  /// </summary>
  public async Task<IList<string>> GetIgnoreObdCodeSettingAsync(CancellationToken cancellationToken = default)
  {
    // A missing row gives null, which becomes an empty string here; Json.NET returns null for
    // empty input, and the ?? below turns that into an empty list.
    var codes = await GetGenericSettingAsync<string>(StorageKeys.IgnoreObdCodesSetting, cancellationToken)
                ?? string.Empty;

    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(codes) ?? new List<string>();
  }

  public Task<bool> SaveIgnoreObdCodeSettingAsync(IList<string> ignoredCodes, CancellationToken cancellationToken = default)
  {
    // Stored as a JSON array string, for example ["P0420","P0171"]; a null list serializes to
    // "null", which reads back as an empty list.
    var serializedCodes = Newtonsoft.Json.JsonConvert.SerializeObject(ignoredCodes);

    return SaveGenericSettingAsync(StorageKeys.IgnoreObdCodesSetting, serializedCodes, cancellationToken);
  }

  public async Task<TemperatureUnit> GetTemperatureUnitSettingAsync(CancellationToken cancellationToken = default)
  {
    string? tempUnit = await GetGenericSettingAsync<string>(StorageKeys.TemperatureUnitSetting, cancellationToken);
    // Uppercasing makes the match ignore case, so "f" reads as Fahrenheit; a missing row or any
    // other text falls back to GetDefaultTemperatureUnit.
    return tempUnit?.ToUpper() == "F" ? TemperatureUnit.Fahrenheit
                     : tempUnit?.ToUpper() == "C" ? TemperatureUnit.Celsius
                     : GetDefaultTemperatureUnit();
  }

  public Task<bool> SaveTemperatureUnitSettingAsync(TemperatureUnit temperatureUnit, CancellationToken cancellationToken = default)
  {
    // Every unit other than Fahrenheit is stored as "C".
    return SaveGenericSettingAsync(StorageKeys.TemperatureUnitSetting, temperatureUnit == TemperatureUnit.Fahrenheit ? "F" : "C", cancellationToken);
  }

  public Task<bool?> GetSmartWarmupTimerEnabledSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.SmartWarmupTimerEnabledSetting, cancellationToken);
  }

  public Task<bool> SaveSmartWarmupTimerEnabledSettingAsync(bool smartWarmupTimerEnabled, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.SmartWarmupTimerEnabledSetting, smartWarmupTimerEnabled, cancellationToken);
  }
  public Task<bool?> GetEnableLimiterDuringSmartWarmupTimerSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.EnableLimiterDuringSmartWarmupTimerSettings, cancellationToken);
  }

  public Task<bool> SaveEnableLimiterDuringSmartWarmupTimerSettingAsync(bool enableLimiterDuringSmartWarmupTimer, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.EnableLimiterDuringSmartWarmupTimerSettings, enableLimiterDuringSmartWarmupTimer, cancellationToken);
  }

  public Task<bool?> GetLimiterActivatedSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.LimiterEnabledSetting, cancellationToken);
  }

  public Task<bool> SaveLimiterActivatedSettingAsync(bool limiterActivated, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.LimiterEnabledSetting, limiterActivated, cancellationToken);
  }

  public Task<bool?> GetValetActivatedSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.ValetEnabledSetting, cancellationToken);
  }
  public Task<bool> SaveValetActivatedSettingAsync(bool valetActivated, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.ValetEnabledSetting, valetActivated, cancellationToken);
  }
  public Task<bool?> GetAntiTheftActivatedSettingAsync(CancellationToken cancellationToken = default)
  {
    return GetGenericSettingAsync<bool?>(StorageKeys.AntiTheftEnabledSettings, cancellationToken);
  }
  public Task<bool> SaveAntiTheftActivatedSettingAsync(bool antiTheftActivated, CancellationToken cancellationToken = default)
  {
    return SaveGenericSettingAsync(StorageKeys.AntiTheftEnabledSettings, antiTheftActivated, cancellationToken);
  }

  private async Task<T?> GetGenericSettingAsync<T>(string settingName, CancellationToken cancellationToken = default)
  {
    var setting = await GetItemAsync(settingName);
    if (setting != null)
    {
      // The helper's success flag is discarded; whatever it leaves in returnValue is returned.
      _ = ConvertHelpers.TryConvertValue<T>(setting.Value, out T? returnValue);
      return returnValue;
    }
    // No row with this key gives default(T), which is null for bool? and string.
    return default;
  }

  private async Task<bool> SaveGenericSettingAsync<T>(string settingName, T value, CancellationToken cancellationToken = default)
  {
    // Values are stored as ToString text, so a bool becomes "True" or "False" and the getters
    // parse it back through ConvertHelpers.
    return await SaveItemAsync(new Setting { Key = settingName, Value = value.ToString() });
  }

  public async Task<Setting?> GetItemAsync(string? key, CancellationToken cancellationToken = default)
  {
    // Key is the primary key, so at most one row can match; none gives null.
    return await _dbConnection.Table<Setting>().Where(i => i.Key == key).FirstOrDefaultAsync();
  }

  public async Task<bool> SaveItemAsync(Setting item, CancellationToken cancellationToken = default)
  {
    // Looks for a row with the same key to choose insert or update; a null item.Key never matches,
    // so it goes to InsertAsync.
    var paramItem = await _dbConnection.Table<Setting>().Where(i => i.Key != null && i.Key == item.Key).FirstOrDefaultAsync();
    // True only when the insert or update reports at least one affected row.
    return paramItem == null ? await _dbConnection.InsertAsync(item) > 0 : await _dbConnection.UpdateAsync(item) > 0;
  }

  #region Private methods
  /// <summary>
  /// Returns Celsius for every culture; the RegionInfo built from the current culture's LCID is
  /// discarded and any exception it throws is caught.
  /// </summary>
  private TemperatureUnit GetDefaultTemperatureUnit()
  {
    try
    {
      _ = new System.Globalization.RegionInfo(_localizationService.GetCurrentCultureInfo().LCID);
    }
    catch
    {
    }
    return TemperatureUnit.Celsius;
  }
  #endregion
  /// <summary>
  /// Each key string equals its constant's name through nameof, so renaming a constant changes the
  /// stored key and rows saved under the old name are no longer found.
  /// </summary>
  static class StorageKeys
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

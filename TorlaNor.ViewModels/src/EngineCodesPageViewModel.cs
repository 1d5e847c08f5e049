using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using System.Text.Json;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels;

public partial class EngineCodesPageViewModel : BaseViewModel, INavigationAware
{
    private readonly ICarProfilesRepository carProfilesRepository;
    private readonly ITorlaNorSettingsFacade torlaNorSettingsFacade;
    private readonly IFileService fileService;
    private readonly IOpenCaristaAppService openCaristaAppService;
    private readonly IChipModuleManager chipModuleManager;
    private readonly IBackendDataServiceV2 backendDataServiceV2;
    private readonly ILocalizationService localizationService;
    private readonly IObdErrorStorage obdErrorStorage;
    private readonly ILogger logger;
    /// <summary>
    /// Null until the cache is first loaded, and an empty list when no cache file exists. Lookups
    /// use ?. so both cases give placeholder descriptions.
    /// </summary>
    private IEnumerable<ObdError>? _allErrorCodes;

    #region View properties

    [ObservableProperty]
    private ObservableCollection<ObdError> _confirmedErrorCodes;

    [ObservableProperty]
    private ObservableCollection<ObdError> _ignoredErrorCodes;

    [ObservableProperty]
    private ObservableCollection<ObdError> _pendingErrorCodes;

    #endregion

    #region Command builders

    [RelayCommand]
    private async Task ReadErrorCodes()
    {
        try
        {
            await LoadDataAsync();
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(ReadErrorCodes));
        }
    }

    [RelayCommand]
    private async Task AddToIgnoreList(ObdError selectedObdErrorCode)
    {
        try
        {
            // If no setting is stored yet, a new list is started. The id is appended without
            // checking whether it is already present.
            var ignoreOBDCodeList = await torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync() ?? new List<string>();
            ignoreOBDCodeList.Add(selectedObdErrorCode.Id);
            bool success = await torlaNorSettingsFacade.SaveIgnoreObdCodeSettingAsync(ignoreOBDCodeList);
            // If saving fails, both lists are left unchanged so the view keeps matching the stored
            // setting.
            if (!success)
                return;

            // Bind ignore codes
            await BindIgnoreObdCodesAsync();

            // Remove entry from the error list
            var itemToRemove = ConfirmedErrorCodes.FirstOrDefault(x => x.Id == selectedObdErrorCode.Id);
            // The entry is removed locally instead of reading the device again, which avoids
            // another device round trip.
            if (itemToRemove is not null)
                ConfirmedErrorCodes.Remove(itemToRemove);
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(AddToIgnoreList));
        }
    }

    [RelayCommand]
    private async Task RemoveFromIgnoreList(ObdError selectedObdErrorCode)
    {
        try
        {
            var ignoreOBDCodeList = await torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync();
            ignoreOBDCodeList.Remove(selectedObdErrorCode.Id);
            bool success = await torlaNorSettingsFacade.SaveIgnoreObdCodeSettingAsync(ignoreOBDCodeList);
            if (!success)
                return;

            // Bind ignore codes
            await BindIgnoreObdCodesAsync();

            // Bind confirmed error codes
            await BindConfirmedObdCodesAsync();
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(RemoveFromIgnoreList));
        }
    }

    [RelayCommand]
    private async Task GoToCarista()
    {
        try
        {
            // The dongle is released from the tuning device before the external app is opened.
            // Navigation to the root page follows only after both steps complete. Any exception
            // skips the remaining steps.
            await DisconnectObdDongleFromTuningDeviceAsync();
            await openCaristaAppService.GoToCaristaAsync();
            await NavigationService.NavigateToRootAsync("SmartSettingsPage");
        }
        catch (Exception exc)
        {
            logger.LogError("Failed {MethodName} with " + exc.Message, nameof(GoToCaristaCommand));
        }
    }

    #endregion

    #region Cache

    /// <summary>
    /// Update the OBD-Code-Cache if needed
    /// </summary>
    /// <param name="tuningSerialNumber">The serial number of the connected tuning device</param>
    /// <param name="languageCode">The current culture two letter iso language name code</param>
    private async Task UpdateLocalObdCacheIfNeededAsync(string? tuningSerialNumber, string languageCode)
    {
        try
        {
            // Skip update if current tuning can not be determined
            if (tuningSerialNumber is null)
                return;

            using CancellationTokenSource cts = new();
            // One 10 second budget covers the token request, the version query and the list
            // download together. On timeout the exception is logged and the existing cache is
            // kept.
            cts.CancelAfter(10_000);

            var apiToken = await backendDataServiceV2.GetApiTokenAsync(tuningSerialNumber, cts.Token);

            // Load info about the newest available version from backend
            var serverObdListVersion =
                    await backendDataServiceV2.GetLatestObdCodesVersionAsync(apiToken.Token, languageCode, cts.Token) ??
                    new Tuple<int?, string?>(1, null); // Currently Backend returns no trailer tuple if version is 1

            // Get local available version
            var localObdVersion = LocalObdCacheVersionInfo(languageCode) ?? 0;

            // Fetch the list only when the server version is strictly greater than the local one.
            // With no local file the local version counts as 0, and a missing server tuple counts
            // as version 1, so a fresh install still downloads version 1 once. Equal versions skip
            // the download.
            if (serverObdListVersion != null && serverObdListVersion.Item1.HasValue &&
                serverObdListVersion.Item1.Value > localObdVersion)
            {
                // Load Obd-Error-List only if server-version is greater than local version
                var obdListResult = await backendDataServiceV2.GetLatestObdCodesAsync(
                   serverObdListVersion.Item2, languageCode, cts.Token);
                if (obdListResult != null)
                {
                    // Update ObdList
                    StoreObdListToLocalCache(obdListResult.Item1, serverObdListVersion.Item1.Value, languageCode);
                }
            }
        }
        catch (Exception exc)
        {
            logger?.LogError(exc, "Error reporting");
        }
    }

    /// <summary>
    /// Get the error code list from local cache
    /// </summary>
    /// <returns></returns>
    private Task<ObdErrorList?> GetObdListFromLocalCacheAsync(string languageCode)
    {
        try
        {
            var cacheDir = fileService.GetLocalApplicationCachePath();

            // Get latest error list
            var fileName = Directory.GetFiles(cacheDir, $"OBD-ERROR-CACHE_*_{languageCode}.json", SearchOption.TopDirectoryOnly).FirstOrDefault();
            if (fileName != null)
            {
                var content = File.ReadAllText(fileName);
                // A file with invalid JSON is logged and treated as no cache, which leaves
                // _allErrorCodes empty.
                return Task.FromResult(JsonSerializer.Deserialize<ObdErrorList>(content));
            }
        }
        catch (Exception exc)
        {
            logger?.LogError(exc, "Error reporting");
        }

        return Task.FromResult<ObdErrorList?>(null);
    }

    /// <summary>
    /// Store the error list to local cache
    /// </summary>
    /// <param name="errorList">The error list to store</param>
    /// <param name="version">The version of the error list</param>
    /// <param name="languageCode">The current culture two letter iso language name code</param>
    /// <returns></returns>
    private bool StoreObdListToLocalCache(ObdErrorList errorList, int version, string languageCode)
    {
        try
        {
            var cacheDir = fileService.GetLocalApplicationCachePath();

            // Clear old cache
            var filesToDelete = Directory.GetFiles(cacheDir, $"OBD-ERROR-CACHE_*_{languageCode}.json", SearchOption.TopDirectoryOnly);
            foreach (var file in filesToDelete)
                File.Delete(file);

            // Store new cache
            var fileName = Path.Combine(cacheDir, $"OBD-ERROR-CACHE_{version}_{languageCode}.json");
            string content = JsonSerializer.Serialize(errorList);
            File.WriteAllText(fileName, content);
            return true;
        }
        catch (Exception exc)
        {
            logger?.LogError(exc, "Error reporting");
        }

        return false;
    }

    /// <summary>
    /// Get information about a version of a file in the local cache
    /// </summary>
    /// <returns></returns>
    private int? LocalObdCacheVersionInfo(string languageCode)
    {
        try
        {
            var cacheDir = fileService.GetLocalApplicationCachePath();
            var fileName = Directory
                .GetFiles(cacheDir, $"OBD-ERROR-CACHE_*_{languageCode}.json", SearchOption.TopDirectoryOnly)
                .FirstOrDefault();
            if (fileName != null)
            {
                // The version is the second underscore-separated segment, e.g.
                // OBD-ERROR-CACHE_3_en gives 3. A non-numeric segment throws inside the try and
                // yields null, which the caller treats as version 0.
                var name = Path.GetFileNameWithoutExtension(fileName); // e.g. OBD-ERROR-CACHE_3_en
                var part = name.Split('_');
                if (part.Length > 1)
                    return int.Parse(part[1]);
            }
        }
        catch (Exception exc)
        {
            logger?.LogError(exc, "Error reporting");
        }

        return null;
    }

    #endregion

    /// <summary>
    /// Get the current culture two letter iso language name code
    /// </summary>
    private string CurrentLanguageCode
    {
        get
        {
            try
            {
                // Get current culture and two letter iso language name code
                var currentCulture = localizationService.GetCurrentCultureInfo();
                // Lowercased so the same code names the cache file and the backend request. Any
                // failure falls back to "en".
                return currentCulture.TwoLetterISOLanguageName.ToLower();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, "Error executing {MethodName}", nameof(CurrentLanguageCode));
            }

            return "en";
        }
    }

    /// <summary>
    /// Get the tuning serial number of the active car profile from repository
    /// </summary>
    /// <returns></returns>
    private async Task<string?> ActiveCarProfileTuningSerialNumberAsync()
    {
        try
        {
            var carProfile = await carProfilesRepository.GetActiveCarProfileAsync(true);
            // A missing profile or product throws here. The exception is caught and null is
            // returned, which makes the cache update skip the backend entirely.
            return carProfile.RegisteredTuningProduct.SerialNumber;
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(ActiveCarProfileTuningSerialNumberAsync));
            return null;
        }
    }

    /// <summary>
    /// Get all confirmed error codes from module
    /// </summary>
    /// <returns></returns>
    private async Task<IEnumerable<string>?> GetConfirmedErrorsAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            return await chipModuleManager.TuningBluetoothDevice.GetObdConfirmedErrorsAsync(cancellationToken);
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(GetConfirmedErrorsAsync));
            return null;
        }
    }

    /// <summary>
    /// Binding ignore codes
    /// </summary>
    /// <returns></returns>
    private async Task BindIgnoreObdCodesAsync()
    {
        IgnoredErrorCodes.Clear();

        // Load ignored codes from settings
        var ignoreOBDCodeList = await torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync() ?? new List<string>();
        foreach (var ignoreCode in ignoreOBDCodeList)
        {
            // Resolve ignore code description from error list
            var ignoreCodeDescription = _allErrorCodes?.FirstOrDefault(x => x.Id == ignoreCode)?.Description ?? "Description not available";
            IgnoredErrorCodes.Add(new ObdError() { Id = ignoreCode, Description = ignoreCodeDescription, Ignored = true });
        }
    }

    /// <summary>
    /// Binding confirmed codes
    /// </summary>
    /// <returns></returns>
    private async Task BindConfirmedObdCodesAsync()
    {
        ConfirmedErrorCodes.Clear();

        // Load ignored codes from settings
        var ignoreOBDCodeList = await torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync() ?? new List<string>();
        IEnumerable<string>? confirmedOBDCodeList = null;

        using (CancellationTokenSource cts = new())
        {
            // The device gets 3 seconds to answer. A timeout or any other failure makes
            // GetConfirmedErrorsAsync return null, which leaves the confirmed list empty rather
            // than failing the page.
            cts.CancelAfter(3_000);
            confirmedOBDCodeList = await GetConfirmedErrorsAsync(cts.Token);
        }

        // Filter ignored codes from confirmed codes
        var confirmedErrorCodeListWithoutIgnored = confirmedOBDCodeList?.Where(c => !ignoreOBDCodeList.Contains(c)) ?? Enumerable.Empty<string>();

        foreach (var confirmedObdError in confirmedErrorCodeListWithoutIgnored ?? new List<string>())
        {
            // Codes missing from the cached list are still shown, with a localized placeholder
            // description.
            var confirmedObdErrorDescription = _allErrorCodes?.FirstOrDefault(x => x.Id == confirmedObdError)?.Description ?? LocalizationResources.AppResources.ObdDescriptionNotAvailable;
            ConfirmedErrorCodes.Add(new ObdError()
            {
                Id = confirmedObdError,
                Description = confirmedObdErrorDescription
            });
        }
    }

    /// <summary>
    /// Binding pending codes, which the OBD error storage holds beside the permanent ones
    /// </summary>
    private void BindPendingObdCodes()
    {
        PendingErrorCodes.Clear();

        foreach (var pendingObdError in obdErrorStorage.PendingErrors ?? new List<string>())
        {
            PendingErrorCodes.Add(new ObdError()
            {
                Id = pendingObdError,
                Description = _allErrorCodes?.FirstOrDefault(x => x.Id == pendingObdError)?.Description ?? LocalizationResources.AppResources.ObdDescriptionNotAvailable
            });
        }
    }

    /// <summary>
    /// Disconnects the obd dongle from tuning device.
    /// </summary>
    /// <returns></returns>
    private async Task<bool> DisconnectObdDongleFromTuningDeviceAsync()
    {
        try
        {
            // IsBusy is reset in finally, so a timeout or exception never leaves the page marked
            // busy.
            IsBusy = true;
            using var cancellationTokenSource = new CancellationTokenSource();
            // Set cancellation token timeout
            cancellationTokenSource.CancelAfter(4000);
            return await chipModuleManager.TuningBluetoothDevice?.ForceDisconnectFromPeripheralAsync(cancellationTokenSource.Token);
        }
        catch (Exception exc)
        {
            logger.LogError("Failed {MethodName} with error " + exc.Message, nameof(DisconnectObdDongleFromTuningDeviceAsync));
        }
        finally
        {
            IsBusy = false;
        }

        return false;
    }

    /// <summary>
    /// Load the obd list from cache
    /// </summary>
    /// <returns></returns>
    private async Task LoadObdListFromCacheAsync()
    {
        var obdListResult = await GetObdListFromLocalCacheAsync(CurrentLanguageCode);
        _allErrorCodes = obdListResult?.ObdErrors ?? new List<ObdError>();
    }

    /// <summary>
    /// Routine to load all needed data
    /// </summary>
    /// <returns></returns>
    private async Task LoadDataAsync()
    {
        try
        {
            var tuningSerialNumber = await ActiveCarProfileTuningSerialNumberAsync();
            await UpdateLocalObdCacheIfNeededAsync(tuningSerialNumber, CurrentLanguageCode);
            // The cache is read only after the update, so descriptions come from the newest stored
            // version. Both bind steps below look up descriptions in _allErrorCodes, so it must be
            // set before they run.
            await LoadObdListFromCacheAsync();

            // Bind pending codes from the OBD error storage
            BindPendingObdCodes();

            // Bind confirmed codes from tuning 
            var bindConfirmedObdCodesTask = BindConfirmedObdCodesAsync();

            // Bind ignored codes from settings
            var bindIgnoreObdCodesTask = BindIgnoreObdCodesAsync();

            // Wait for all tasks to be completed
            await Task.WhenAll(bindConfirmedObdCodesTask, bindIgnoreObdCodesTask);
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error executing {MethodName}", nameof(LoadDataAsync));
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public EngineCodesPageViewModel(ICarProfilesRepository carProfilesRepository,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IFileService fileService,
        IOpenCaristaAppService openCaristaAppService,
        IChipModuleManager chipModuleManager,
        IBackendDataServiceV2 backendDataServiceV2,
        ILocalizationService localizationService,
        IObdErrorStorage obdErrorStorage,
        ILogger logger,
        IServiceProvider serviceProvider) 
        : base(serviceProvider)
    {
        this.carProfilesRepository = carProfilesRepository;
        this.torlaNorSettingsFacade = torlaNorSettingsFacade;
        this.fileService = fileService;
        this.openCaristaAppService = openCaristaAppService;
        this.chipModuleManager = chipModuleManager;
        this.backendDataServiceV2 = backendDataServiceV2;
        this.localizationService = localizationService;
        this.obdErrorStorage = obdErrorStorage;
        this.logger = logger;
        // The collections are created here so the bind methods can call Clear before any data has
        // loaded.
        ConfirmedErrorCodes = new ();
        IgnoredErrorCodes = new ();
        PendingErrorCodes = new ();
    }

    #region INavigation

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        // LoadDataAsync catches and logs its own exceptions, so nothing escapes from this handler.
        await LoadDataAsync();
    }

    #endregion

}

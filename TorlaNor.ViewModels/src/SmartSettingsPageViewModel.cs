/*
 * Backs the smart settings page. When the page is navigated to, it loads stored app and module
 * settings into observable properties. A single PropertyChanged handler, set up in the
 * constructor, then writes each later change back through the settings facade or the active car
 * profile. Relay commands run Bluetooth actions on the chip module manager's XLR or tuning device,
 * such as time sync, forced peripheral connection and clearing device lists, and report failure
 * through dialogs. The _isDataBindingExecuting flag links BindSettingsAsync and the smart features
 * handler, and demo mode swaps in the demo chip module manager and skips several actions.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Types;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Types;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorlaNor.ViewModels;
public partial class SmartSettingsPageViewModel : BaseViewModel, INavigationAware
{
    readonly ICarConfigUpgradeFacade _carConfigUpgradeFacade;
    protected readonly ICarProfilesRepository CarProfilesRepository;
    readonly IChipModuleManager _chipModuleManager;
    readonly IOpenCaristaAppService _openCaristaAppService;
    readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;
    readonly ISerialNumberValidatorService _serialNumberValidatorService;
    readonly ILogger _logger;
    /// <summary>
    /// Set only while BindSettingsAsync copies stored values into properties.
    /// UpdateSmartSettingAsync checks it so that a loaded SmartFeaturesEnabled value does not start
    /// the confirmation or calibration flow.
    /// </summary>
    private bool _isDataBindingExecuting;

    [ObservableProperty]
    private bool _automaticUpdatesEnabled;

    [ObservableProperty]
    private bool _isCaristaLinkVisible;

    [ObservableProperty]
    private bool _useSystemTheming;

    /// <summary>
    /// True selects the dark theme and false the light one, as mapped in ApplySelectedTheme. It has
    /// no effect while UseSystemTheming is true.
    /// </summary>
    [ObservableProperty]
    private bool _appTheme;

    [ObservableProperty]
    private TemperatureUnit _temperatureUnit;

    [ObservableProperty]
    private bool _smartWarmupTimerEnabled;

    [ObservableProperty]
    private bool _limiterDuringWarmupTimerEnabled;

    /// <summary>
    /// LimiterEnabled and ValetEnabled are kept mutually exclusive by the PropertyChanged handler:
    /// switching one on switches the other off.
    /// </summary>
    [ObservableProperty]
    private bool _limiterEnabled;

    [ObservableProperty]
    private bool _valetEnabled;

    [ObservableProperty]
    private bool _antiTheftEnabled;

    [ObservableProperty]
    private bool _smartFeaturesEnabled;

    [ObservableProperty]
    private bool _isSmartTuning;

    [ObservableProperty]
    private bool _isSmartXlr;

    private SettingsType _settingsType;
    public SettingsType SettingsType
    {
        get => _settingsType;
        set
        {
            // Resetting to default first makes re-selecting the current type still raise
            // notifications. With current value A, setting A fires A to default and then default
            // to A. Only when both the current and new values are the default does nothing fire.
            SetProperty(ref _settingsType, default);
            SetProperty(ref _settingsType, value);
        }
    }

    public SmartSettingsPageViewModel(
        ICarProfilesRepository carProfilesRepository,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        ICarConfigUpgradeFacade carConfigUpgradeFacade,
        IOpenCaristaAppService openCaristaAppService,
        IChipModuleManager chipModuleManager,
        IDemoChipModuleManager demoChipModuleManager,
        ISerialNumberValidatorService serialNumberValidatorService,
        ILogger logger,
        IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _torlaNorSettingsFacade = torlaNorSettingsFacade;
        CarProfilesRepository = carProfilesRepository;
        _carConfigUpgradeFacade = carConfigUpgradeFacade;
        _openCaristaAppService = openCaristaAppService;
        _serialNumberValidatorService = serialNumberValidatorService;
        _logger = logger;

        // The manager is picked once, from the demo state at construction time.
        _chipModuleManager = UserSession.IsInDemoMode ? demoChipModuleManager : chipModuleManager;

        // Every observable property set passes through this handler, including those made by
        // BindSettingsAsync, so loaded values are saved back as well. Each save helper catches its
        // own exceptions, since an exception escaping this async lambda would not reach the code
        // that set the property.
        PropertyChanged += async (_, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(AutomaticUpdatesEnabled):
                    await AutomaticUpdatesForMyCarAsync(AutomaticUpdatesEnabled);
                    break;
                case nameof(UseSystemTheming):
                    ApplySelectedTheme();
                    await StoreSystemThemeSettingAsync(UseSystemTheming);
                    break;
                // With system theming on, AppTheme changes are neither applied nor saved.
                case nameof(AppTheme):
                    if (UseSystemTheming)
                        break;
                    ApplySelectedTheme();
                    await StoreAppThemeSettingAsync(AppTheme);
                    break;
                case nameof(SmartWarmupTimerEnabled):
                    await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveSmartWarmupTimerEnabledSettingAsync(SmartWarmupTimerEnabled), "GeneralSaveError");
                    break;
                case nameof(LimiterDuringWarmupTimerEnabled):
                    await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveEnableLimiterDuringSmartWarmupTimerSettingAsync(LimiterDuringWarmupTimerEnabled), "GeneralSaveError");
                    break;
                case nameof(LimiterEnabled):
                    await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveLimiterActivatedSettingAsync(LimiterEnabled), "GeneralSaveError");
                    // Turning the limiter on while valet is on sets ValetEnabled to false. That
                    // re-enters this handler and saves valet as false, and the second pass stops
                    // because ValetEnabled is now false.
                    if (LimiterEnabled && ValetEnabled)
                    { 
                        ValetEnabled = !ValetEnabled; 
                    }
                    break;
                case nameof(ValetEnabled):
                    await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveValetActivatedSettingAsync(ValetEnabled), "GeneralSaveError");
                    // Mirror of the limiter case. During BindSettingsAsync, if both were stored
                    // true, loading ValetEnabled after LimiterEnabled switches the limiter off and
                    // saves that.
                    if (ValetEnabled && LimiterEnabled)
                    {  
                        LimiterEnabled = !LimiterEnabled; 
                    }
                    break;
                case nameof(AntiTheftEnabled):
                    await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveAntiTheftActivatedSettingAsync(AntiTheftEnabled), "GeneralSaveError");
                    break;
                case nameof(SmartFeaturesEnabled):
                    await UpdateSmartSettingAsync(SmartFeaturesEnabled);
                    break;
            }
        };
    }

    /// <summary>
    /// The binding check runs before the first await, so it still sees the flag while
    /// BindSettingsAsync is setting the property.
    /// </summary>
    private async Task UpdateSmartSettingAsync(bool onOffvalue)
    {
        try
        {
            if (_isDataBindingExecuting)
                return;

            // Enabling needs an active profile whose product has a controller and a completed
            // calibration, plus the user's confirmation.
            if(SmartFeaturesEnabled)
            {
                var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
                if(carProfile != null)
                {
                    // An RX product takes priority; the XLR product is only consulted when there
                    // is no RX.
                    var controllerPresent = carProfile.HasRx 
                                            ? carProfile.RegisteredRxProduct.HasController 
                                            : carProfile.HasXlr && carProfile.RegisteredXlrProduct.HasController;

                    var calibrationExecuted = carProfile.HasRx
                        ? carProfile.RegisteredRxProduct.CalibrationExecuted
                        : carProfile.HasXlr && carProfile.RegisteredXlrProduct.CalibrationExecuted;

                    if (controllerPresent && calibrationExecuted)
                    {
                        if (await DialogService.DisplayConfirmationMessage(
                            AppResources.EnableSmartFeaturesTitle,
                            AppResources.EnableSmartFeaturesMessage,
                            true,
                            false))
                        {
                            var res = await UpdateSmartFeaturesOnActiveXlrProductAsync(true);
                            // Stores the repository result. A false result changes the property,
                            // which re-enters the handler and writes false to the profile.
                            SmartFeaturesEnabled = res;
                            return;
                        }
                    }
                    else
                    {
                        // A missing controller or calibration opens throttle calibration instead,
                        // and the switch is turned back off below.
                        await NavigationService.NavigateToAsync(ModalNavigationRoutes.ThrottleCalibrationRoute);
                    }
                }
                // Reached when there is no profile, the user declines, or calibration was opened.
                // Setting false re-enters the handler and takes the disable branch, so false is
                // written to the profile.
                SmartFeaturesEnabled = false;
            }
            else
            {
                // Disabling asks for no confirmation, and the repository result is not checked.
                await UpdateSmartFeaturesOnActiveXlrProductAsync(false);
            }
        }
        catch
        {
            // Any exception shows the generic save error, and the switch keeps its current value.
            await DialogService.DisplayMessage(
                AppResources.ErrorTitle,
                AppResources.GeneralSaveError,
                AppResources.CloseButton, false);
        }
    }

    [RelayCommand]
    async Task SearchForCarUpdates()
    {
        await ExecuteAsBusy(SearchForCarUpdatesAsync);
    }

    [RelayCommand]
    async Task ClearDeviceList()
    {
        await ExecuteAsBusy(ClearDeviceListAsync);
    }

    [RelayCommand]
    Task Info()
    {
        return OpenInfoAsync();
    }

    [RelayCommand]
    async Task GoToCarista()
    {
        // GoToCaristaAsync wraps the service call in ExecuteAsBusy again, so the call runs inside
        // two nested ExecuteAsBusy calls.
        await ExecuteAsBusy(GoToCaristaAsync);
    }

    [RelayCommand]
    async Task ChangeSettingsType(object settingsTypeParam)
    {
        // Parameters that are not a SettingsType, including null, are ignored.
        if(settingsTypeParam is SettingsType param)
            SettingsType = param;
    }
   
    [RelayCommand]
    async Task SyncTimeWithController()
    {
        try
        {
            IsBusy = true;
            // The 5000 ms timeout covers the whole sync. A cancellation or fault from the returned
            // task reaches the catch below, which only logs, so the failure dialog appears only
            // for a false result.
            using var cts = new CancellationTokenSource();
            cts.CancelAfter(5000);

            if (!await ExecuteSyncTimeWithControllerAsync(cts.Token))
                await DialogService.DisplayMessage(
                    AppResources.ErrorTitle,
                    AppResources.SyncTimeWithControllerFailed,
                    AppResources.TryAgainButton,
                    false);
        }
        catch (Exception ex)
        {
            _logger?.LogError($"{nameof(SyncTimeWithControllerCommand)} command failed with " + ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task ChangeTemperatureUnit(TemperatureUnit selectedTemperatureUnit)
    {
        // The property changes only after the save reports true; otherwise the previous unit stays
        // selected. The handler has no case for TemperatureUnit, so this set is not saved a second
        // time.
        if (await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveTemperatureUnitSettingAsync(selectedTemperatureUnit)))
            TemperatureUnit = selectedTemperatureUnit;
    }

    [RelayCommand]
    async Task ConnectToObdDongle()
    {
        try
        {
            IsBusy = true;
            using var cts = new CancellationTokenSource();
            // OBD connection allows 3000 ms, shorter than the 5000 ms used for the controller
            // commands.
            cts.CancelAfter(3000);

            if (!await ExecuteConnectToObdAsync(cts.Token))
                await DialogService.DisplayMessage(
                    AppResources.ErrorTitle,
                    AppResources.ConnectToObdFailed,
                    AppResources.TryAgainButton,
                    false);
        }
        catch (Exception ex)
        {
            _logger?.LogError($"{nameof(ConnectToObdDongleCommand)} command failed with " + ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task ConnectWithController()
    {
        try
        {
            IsBusy = true;

            using var cts = new CancellationTokenSource();
            cts.CancelAfter(5000);
            // ExecuteForceConnectToControllerAsync turns its own exceptions, including
            // cancellation, into false, so a timeout here shows the failure dialog.
            var res = await ExecuteForceConnectToControllerAsync(cts.Token);

            if (!res)
                await DialogService.DisplayMessage(
                    AppResources.ErrorTitle,
                    AppResources.ConnectToControllerFailed,
                    AppResources.TryAgainButton,
                    false);
        }
        catch (Exception ex)
        {
            _logger?.LogError($"{nameof(ConnectWithControllerCommand)} command failed with " + ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    async Task ThrottleCalibration()
    {
        await NavigationService.NavigateToAsync(ModalNavigationRoutes.ThrottleCalibrationRoute);
    }

    /// <summary>
    /// Judges the generation from the serial number. RX is checked before XLR: a V2 RX returns its
    /// HasController, while a non-V2 RX falls through to the XLR check. A null profile throws, is
    /// logged and gives false.
    /// </summary>
    private async Task<bool> CheckIfSmartXlr()
    {
        try
        {
            var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);

            if (carProfile.HasRx == true && ModuleGenerationVersion.V2 == _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(carProfile.RegisteredRxProduct.SerialNumber))
            {
                return carProfile.RegisteredRxProduct.HasController;
            }
            if (carProfile.HasXlr == true && ModuleGenerationVersion.V2 == _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(carProfile.RegisteredXlrProduct.SerialNumber))
            {
                return carProfile.RegisteredXlrProduct.HasController;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex.Message);
        }
        return false;
    }
    /// <summary>
    /// True only for a V2 tuning product, judged by serial number, that is an OBD module. Errors
    /// are logged and give false.
    /// </summary>
    private async Task<bool> CheckIfSmartTuning()
    {
        try
        {
            var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);

            if (carProfile.HasTuning == true && ModuleGenerationVersion.V2 == _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(carProfile.RegisteredTuningProduct.SerialNumber))
            {
                return carProfile.RegisteredTuningProduct.IsObd;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex.Message);
        }
        return false;
    }
    /// <summary>
    /// Not async, so only exceptions thrown while starting the call are caught here. A null XLR
    /// device gives a completed false task, and faults of the returned task surface in the awaiting
    /// command.
    /// </summary>
    private Task<bool> ExecuteSyncTimeWithControllerAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            return _chipModuleManager.XlrBluetoothDevice?.SyncTimeWithControllerAsync(DateTime.Now, cancellationToken)
                ?? Task.FromResult(false);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
        return Task.FromResult(false);
    }

    /// <summary>
    /// Clears the XLR device's peripheral list, waits the inter-command delay, then forces
    /// communication to the peripheral; both steps must return true. If the device is null,
    /// awaiting the null task throws and the catch returns false.
    /// </summary>
    private async Task<bool> ExecuteForceConnectToControllerAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var command33Result = await _chipModuleManager.XlrBluetoothDevice?.ClearPeripheralBluetootListAsync(cancellationToken);
            await Task.Delay(TimeoutConstants.BetweenBleCommandsAwaitTimeout);
            var forceCommunicationResult = await _chipModuleManager.XlrBluetoothDevice?.ForceCommunicationToPeripheralAsync(cancellationToken);

            return command33Result && forceCommunicationResult;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        return false;
    }

    /// <summary>
    /// Same two-step sequence as the controller connect, sent to the tuning device. Both results
    /// are already awaited, so &amp; gives the same value as &amp;&amp;.
    /// </summary>
    private async Task<bool> ExecuteConnectToObdAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var command33Result = await _chipModuleManager.TuningBluetoothDevice?.ClearPeripheralBluetootListAsync(cancellationToken);
            await Task.Delay(TimeoutConstants.BetweenBleCommandsAwaitTimeout);
            var forceCommunicationResult = await _chipModuleManager.TuningBluetoothDevice?.ForceCommunicationToPeripheralAsync(cancellationToken);

            return command33Result & forceCommunicationResult;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        return false;
    }

    private void ApplySelectedTheme()
    {
        // Unspecified lets the platform follow the system theme; otherwise AppTheme true maps to
        // Dark and false to Light.
        Application.Current.UserAppTheme = UseSystemTheming
            ? Microsoft.Maui.ApplicationModel.AppTheme.Unspecified
            : AppTheme
                ? Microsoft.Maui.ApplicationModel.AppTheme.Dark
                : Microsoft.Maui.ApplicationModel.AppTheme.Light;
    }

    private async Task SearchForCarUpdatesAsync()
    {
        if (UserSession.IsInDemoMode)
        {
            await DialogService.DisplayMessage(
                    AppResources.Warning,
                    AppResources.NotSupportedInDemoMode,
                    AppResources.CloseButton);
            return;
        }

        try
        {
            // Only the three handled statuses return early, and UpgradeAlreadyPerformed returns
            // without any message. Any other status, or an exception, falls through to the failure
            // dialog.
            switch (await _carConfigUpgradeFacade.CarConfigUpgradeAsync())
            {
                case CarConfigUpgradeStatus.BlockUpgradeSuccess:
                    await DialogService.DisplayMessage(
                        AppResources.InfoPageTitle,
                        AppResources.ConfigUploadSucceded,
                        AppResources.OkMessage, false);
                    return;
                case CarConfigUpgradeStatus.NoUpgradeAvailable:
                    await DialogService.DisplayMessage(
                        AppResources.InfoPageTitle,
                        AppResources.NoUpdatesForYourCar,
                        AppResources.OkMessage, false);
                    return;
                case CarConfigUpgradeStatus.UpgradeAlreadyPerformed:
                    return;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error at " + nameof(SearchForCarUpdatesAsync));
        }

        await DialogService.DisplayMessage(
                        AppResources.ErrorTitle,
                        AppResources.ConfigUploadFailed,
                        AppResources.OkMessage, false);
    }

    /// <summary>
    /// Writes the flag to the RX product, or to the XLR product if there is no RX; with neither,
    /// the profile is saved unchanged. Returns the repository's update result, and a null profile
    /// throws to the caller.
    /// </summary>
    private async Task<bool> UpdateSmartFeaturesOnActiveXlrProductAsync(bool value, CancellationToken cancellationToken = default)
    {
        var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true, cancellationToken);

        if(carProfile.HasRx)
            carProfile.RegisteredRxProduct.SmartFeatureEnabled = value;
        else if(carProfile.HasXlr)
            carProfile.RegisteredXlrProduct.SmartFeatureEnabled = value;

        return await CarProfilesRepository.UpdateCarProfileAsync(carProfile, cancellationToken);
    }

    private Task OpenInfoAsync()
    {
        return ExecuteAsBusy(
            () => DialogService.DisplayInfoMessage(
                AppResources.ApplicationSettingsTitle,
                AppResources.ApplicationSettingsInfo,
                false));
    } 
    
    private Task GoToCaristaAsync()
    {
        return ExecuteAsBusy(() => _openCaristaAppService.GoToCaristaAsync());
    }

    private async Task ClearDeviceListAsync()
    {
        if (UserSession.IsInDemoMode)
        {
            // This demo-mode message is not awaited, so the method returns while it is still
            // shown.
            DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
            return;
        }

        try
        {
            // A null active profile throws here and ends in the ClearListError dialog.
            var defaultCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
            var defaultTuningDevice = defaultCarProfile.RegisteredTuningProduct;
            var defaultXlrDevice = defaultCarProfile.RegisteredXlrProduct;

            // Tuning and XLR modules are handled one after another, each with its own
            // confirmation. Declining or failing one does not stop the other.
            if (defaultTuningDevice != null)
            {
                
                if (await DialogService.DisplayConfirmationMessage(
                        AppResources.ClearListTitle,
                        string.Format(AppResources.ClearDevice, defaultTuningDevice.DiscoveryName)))
                {
                    if (!await SendTuningClearDeviceListAsync())
                    {
                        await DialogService.DisplayMessage(
                                AppResources.ErrorTitle,
                                string.Format(AppResources.ErrorClearingDevice, defaultTuningDevice.DiscoveryName),
                                AppResources.TryAgainButton);
                    }
                    else
                    {
                        // The module is removed from the profile only after the device confirms
                        // the clear, and the profile is saved after each removal.
                        defaultCarProfile.DeleteTuning();
                        await CarProfilesRepository.UpdateCarProfileAsync(defaultCarProfile);
                        Analytics.TrackEvent(TrackEventNames.ClearedUsedModules);
                    }
                }

            }

            if (defaultXlrDevice != null)
            {
                if (await DialogService.DisplayConfirmationMessage
                        (AppResources.ClearListTitle, string.Format(AppResources.ClearDevice, defaultXlrDevice.DiscoveryName)))
                {
                    if (!await SendXlrClearDeviceListAsync())
                    {
                        await DialogService.DisplayMessage(
                                AppResources.ErrorTitle,
                                string.Format(AppResources.ErrorClearingDevice, defaultXlrDevice.DiscoveryName),
                                AppResources.TryAgainButton);
                    }
                    else
                    {
                        defaultCarProfile.DeleteXlr();
                        await CarProfilesRepository.UpdateCarProfileAsync(defaultCarProfile);
                        Analytics.TrackEvent(TrackEventNames.ClearedUsedModules);
                    }
                }
            }

            // If no car profile remains afterwards, the user is sent to add a first product.
            if (await CarProfilesRepository.HasCarProfileAsync() == false)
            {
                await NavigationService.NavigateToAsync(NavigationRootRoutes.AddFirstProductRoute);
            }
        }
        catch
        {
            await DialogService.DisplayMessage(
                        AppResources.ErrorTitle,
                        AppResources.ClearListError,
                        AppResources.CloseButton);
        }
    }

    /// <summary>
    /// Save failures only show a dialog; the toggle and the applied theme keep the new value.
    /// </summary>
    private async Task StoreSystemThemeSettingAsync(bool on)
    {
        try
        {
            await _torlaNorSettingsFacade.SaveSystemThemeSettingAsync(on);
        }
        catch
        {
            await DialogService.DisplayMessage(
                    AppResources.ErrorTitle,
                    AppResources.GeneralSaveError,
                    AppResources.CloseButton);
        }
    }

    private async Task StoreAppThemeSettingAsync(bool on)
    {
        try
        {
            await _torlaNorSettingsFacade.SaveAppThemeSettingAsync(on);
        }
        catch
        {
            await DialogService.DisplayMessage(
                    AppResources.ErrorTitle,
                    AppResources.GeneralSaveError,
                    AppResources.CloseButton);
        }

    }

    /// <summary>
    /// In demo mode the change is accepted in the UI but not saved.
    /// </summary>
    private async Task AutomaticUpdatesForMyCarAsync(bool on)
    {
        if (UserSession.IsInDemoMode)
            return;

        try
        {
            await _torlaNorSettingsFacade.SaveAutomaticUpdateEnabledSettingAsync(on);
        }
        catch
        {
            await DialogService.DisplayMessage(
                                AppResources.ErrorTitle,
                                AppResources.GeneralSaveError,
                                AppResources.CloseButton);
        }
    }

    /// <summary>
    /// A null XLR device makes the await throw, and the empty catch turns that, or any other error,
    /// into false.
    /// </summary>
    private async Task<bool> SendXlrClearDeviceListAsync()
    {
        try
        {
            return await _chipModuleManager.XlrBluetoothDevice?.ClearDeviceListAsync();
        }
        catch { }
        return false;
    }

    private async Task<bool> SendTuningClearDeviceListAsync()
    {
        try
        {
            return await _chipModuleManager.TuningBluetoothDevice?.ClearDeviceListAsync();
        }
        catch { }
        return false;
    }

    private async Task BindSettingsAsync()
    {
        try
        {
            IsBusy = true;
            // Both flags are cleared in finally, so a failed load still releases the busy state
            // and re-enables the smart features flow.
            _isDataBindingExecuting = true;

            // The Carista link shows only outside demo mode and when the active profile's tuning
            // product is an OBD module.
            var uploadConfigOnAppInit = !UserSession.IsInDemoMode && await IsObdEnabled();
            IsCaristaLinkVisible = uploadConfigOnAppInit;

            var automaticUpdatesEnabled = await _torlaNorSettingsFacade.GetAutomaticUpdateEnabledSettingAsync();
            // A missing stored value becomes false via GetValueOrDefault.
            AutomaticUpdatesEnabled = automaticUpdatesEnabled.GetValueOrDefault();

            var useSystemTheme = await _torlaNorSettingsFacade.GetSystemThemeSettingAsync();
            // UseSystemTheming is loaded before AppTheme. With system theming on, the handler then
            // skips the AppTheme change, so the loaded AppTheme is neither applied nor saved.
            UseSystemTheming = useSystemTheme.GetValueOrDefault();

            var appTheme = await _torlaNorSettingsFacade.GetAppThemeSettingAsync();
            AppTheme = appTheme.GetValueOrDefault();

            var temperatureUnit = await _torlaNorSettingsFacade.GetTemperatureUnitSettingAsync();
            TemperatureUnit = temperatureUnit;

            // smart settings
            var smartWarmupTimerEnabled = await _torlaNorSettingsFacade.GetSmartWarmupTimerEnabledSettingAsync();
            SmartWarmupTimerEnabled = smartWarmupTimerEnabled.GetValueOrDefault();

            var limiterDuringSmartWarmupTimerEnabled = await _torlaNorSettingsFacade.GetEnableLimiterDuringSmartWarmupTimerSettingAsync();
            LimiterDuringWarmupTimerEnabled = limiterDuringSmartWarmupTimerEnabled.GetValueOrDefault();

            var limiterActivated = await _torlaNorSettingsFacade.GetLimiterActivatedSettingAsync();
            LimiterEnabled = limiterActivated.GetValueOrDefault();

            var antiTheftActivated = await _torlaNorSettingsFacade.GetAntiTheftActivatedSettingAsync();
            AntiTheftEnabled = antiTheftActivated.GetValueOrDefault();

            var valetActivated = await _torlaNorSettingsFacade.GetValetActivatedSettingAsync();
            ValetEnabled = valetActivated.GetValueOrDefault();

            // Read from the active car profile rather than the settings facade. The handler
            // ignores this set because the flag is still true. An exception at any earlier step
            // leaves the later properties at their previous values.
            var smartFeaturesEnabled = await GetSmartFeaturesEnabledSettingAsync();
            SmartFeaturesEnabled = smartFeaturesEnabled;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
        finally
        {
            IsBusy = false;
            _isDataBindingExecuting = false;
        }
    }

    /// <summary>
    /// RX product first, then XLR; a profile with neither gives false. A null profile throws to the
    /// caller.
    /// </summary>
    private async Task<bool> GetSmartFeaturesEnabledSettingAsync(CancellationToken cancellationToken = default)
    {
        var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true, cancellationToken);

        if (carProfile.HasRx)
            return carProfile.RegisteredRxProduct.SmartFeatureEnabled;
        else if (carProfile.HasXlr)
            return carProfile.RegisteredXlrProduct.SmartFeatureEnabled;
        return false;
    }

    /// <summary>
    /// An exception thrown while starting or running the save is caught here, shown to the
    /// user, and reported as false.
    /// </summary>
    private async Task<bool> StoreSettingSettingAsync(Func<Task<bool>> executingFunction, string warningMessageLocKey = "GeneralSaveError")
    {
        // The error dialog is discarded rather than awaited, so false is returned at once. The
        // message key is translated through TranslateManager.
        try
        {
            return await executingFunction();
        }
        catch
        {
            _ = DialogService.DisplayMessage(
                AppResources.ErrorTitle,
                TranslateManager.TranslateKey(warningMessageLocKey),
                AppResources.CloseButton);
            return false;
        }
    }

    /// <summary>
    /// A missing profile or tuning product throws inside the try and gives false.
    /// </summary>
    private async Task<bool> IsObdEnabled()
    {
        try
        {
            var activeCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
            return activeCarProfile.RegisteredTuningProduct.IsObd;
        }
        catch { }
        return false;
    }


    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
        
    }

    /// <summary>
    /// async void, so navigation does not wait for it. Settings are reloaded on every visit, and
    /// the smart flags are computed only after binding finishes.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        await BindSettingsAsync();

        IsSmartTuning = await CheckIfSmartTuning();
        IsSmartXlr = await CheckIfSmartXlr();
    }
}

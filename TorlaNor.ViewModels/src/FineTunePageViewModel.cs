/*
 * Lets the user adjust, for the active car profile, the preset mapping each of three drive modes
 * (race, sport, eco) uses on a GTS tuning module or an XLR module, and the GTS warm-up timer. On
 * navigation it loads the profile, works out which modules are registered, picks the module to
 * show, caches its three presets and reads the warm-up timer from the device. Each plus/minus
 * command goes through ChangeTuningAsync or ChangeXlrAsync, which check a limit and write to the
 * device only when the edited mode is the live drive mode. They then persist the profile and
 * update the cached values and labels. Going back writes the warm-up timer to the device when a
 * GTS module is registered.
 */
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Helpers;
using Plugin.BLE.Abstractions;

namespace TorlaNor.ViewModels;

public partial class FineTunePageViewModel : BaseViewModel, INavigationAware, IQueryAttributable
{
    /// <summary>
    /// Warm-up timer step size; the WarmUpTimerFineTuning getter snaps the stored value to a
    /// multiple of this.
    /// </summary>
    private readonly int _timerStepFrequency = 30;
    /// <summary>
    /// Replaced whenever demo mode changes, so every device call goes to the manager that matches
    /// the current session mode.
    /// </summary>
    private IChipModuleManager _activeChipModuleManager;
    protected readonly ICarProfilesRepository CarProfilesRepository;
    private readonly ILogger _logger;
    private ICarProfile _activeCarProfile;
    /// <summary>
    /// Set from the navigation query; a preset is sent to a device only when its drive mode equals
    /// this one, otherwise it is only stored in the profile.
    /// </summary>
    private DriveMode _currentDriveMode;
    /// <summary>
    /// Decides which module can be selected and whether the warm-up timer is loaded and saved.
    /// </summary>
    private RegisteredModules _registeredModules;

    /// <summary>
    /// Cached GTS presets; the button and validation rules keep eco at or above MinTuningMode, and
    /// keep sport above eco and race above sport.
    /// </summary>
    private int _tuningRace;
    private int _tuningSport;
    private int _tuningEco;

    /// <summary>
    /// Cached raw XLR mapping values; labels show them converted through ToXlrMapping.
    /// </summary>
    private int _xlrRace;
    private int _xlrSport;
    private int _xlrEco;

    [ObservableProperty]
    private ModuleTypes _currentModuleType;

    [ObservableProperty]
    private TuningModuleType _currentGtsModuleType;

    /// <summary>
    /// Backing field for WarmUpTimerFineTuning; the getter rewrites it in rounded form.
    /// </summary>
    private int _warmUpTimerFineTuning;

    [ObservableProperty]
    private string? _raceFineTuning;

    [ObservableProperty]
    private string? _sportFineTuning;

    [ObservableProperty]
    private string? _ecoFineTuning;

    [ObservableProperty]
    private bool _raceIncreaseButtonEnable;

    [ObservableProperty]
    private bool _raceDecreaseButtonEnable;

    [ObservableProperty]
    private bool _sportIncreaseButtonEnable;

    [ObservableProperty]
    private bool _sportDecreaseButtonEnable;

    [ObservableProperty]
    private bool _ecoIncreaseButtonEnable;

    [ObservableProperty]
    private bool _ecoDecreaseButtonEnable;

    public FineTunePageViewModel(ICarProfilesRepository carProfilesRepository,
        IChipModuleManager chipModuleManager,
        IDemoChipModuleManager demoChipModuleManager,
        ILogger logger, IServiceProvider serviceProvider) : base(serviceProvider)
    {
        CarProfilesRepository = carProfilesRepository;
        // Picks the manager from the demo flag at construction; the handler below keeps it current
        // afterwards.
        _activeChipModuleManager = UserSession.IsInDemoMode ? demoChipModuleManager : chipModuleManager;
        _logger = logger;

        // The handler captures both injected managers so it can switch between them without
        // another lookup.
        UserSession.DemoModeChanged += (sender, isInDemoMode) =>
        {
            _activeChipModuleManager = isInDemoMode ? demoChipModuleManager : chipModuleManager;
        };
    }

    [RelayCommand]
    private async Task ChangeFineSettings(string newSetting) => await ExecuteAsBusy(async () => await ChangeFineSettingsAsync(newSetting));

    [RelayCommand]
    private async Task ChangeDevice(object selectedModuleParam)
    {
        // Parameters that are not a ModuleTypes value are ignored.
        if (selectedModuleParam is ModuleTypes selectedModule)
        {
            await ExecuteAsBusy(async () => await ChangeDeviceAsync(selectedModule));
        }
    }

    [RelayCommand]
    private Task GoBack()
    {
        // Only GTS-bearing configurations have a warm-up timer to write back before leaving.
        if (_registeredModules == RegisteredModules.GtsWithXlr || _registeredModules == RegisteredModules.Gts)
        {
            return TryUpdateWarmupTimerAndNavigateBackAsync();
        }

        return NavigationService.GoBackAsync();
    }

    [RelayCommand]
    private async Task Info() => await ExecuteAsBusy(OpenInfoAsync);

    public int WarmUpTimerFineTuning
    {
        // Rounds to the nearest 30 with Math.Round's default to-even midpoint rule: 44 gives 1.47
        // and becomes 30, 45 gives 1.5 and becomes 60, 75 gives 2.5 and becomes 60.
        get => _warmUpTimerFineTuning = (int)(Math.Round(_warmUpTimerFineTuning / (double)_timerStepFrequency) * _timerStepFrequency);
        set => SetProperty(ref _warmUpTimerFineTuning, value);
    }

    private async Task ChangeFineSettingsAsync(string newSetting)
    {
        await ProcessingHandler(async () =>
        {
            switch(newSetting)
            {
                case "race+":
                    await IncreaseRaceModeAsync();
                    break;
                case "race-":
                    await DecreaseRaceModeAsync();
                    break;
                case "sport+":
                    await IncreaseSportModeAsync();
                    break;
                case "sport-":
                    await DecreaseSportModeAsync();
                    break;
                case "eco+":
                    await IncreaseEcoModeAsync();
                    break;
                case "eco-":
                    await DecreaseEcoModeAsync();
                    break;
            };

            // Recomputed after every step, because one change can open or close the buttons of a
            // neighbouring mode.
            SetPlusMinusButtonState();
            return true;
        }, AppResources.ErrorSettingDriveMode);
    }

    private async Task ChangeDeviceAsync(ModuleTypes selectedDevice)
    {
        // Selecting the module already shown does nothing, which keeps the current labels.
        if (CurrentModuleType == selectedDevice)
        {
            return;
        }

        await ProcessingHandler(() => 
        {
            // Refuses a switch to a module type that is not registered, returning true without
            // changing the selection.
            if (_registeredModules == RegisteredModules.Xlr || _registeredModules == RegisteredModules.None)
            {
                if (selectedDevice == ModuleTypes.GTS)
                {
                    return Task.FromResult(true);
                }
            }
            if (_registeredModules == RegisteredModules.Gts || _registeredModules == RegisteredModules.None)
            {
                if (selectedDevice == ModuleTypes.Xlr)
                {
                    return Task.FromResult(true);
                }
            }

            CurrentModuleType = selectedDevice;

            // Clears the labels first so that no value from the other module stays shown while
            // they reload.
            RaceFineTuning = SportFineTuning = EcoFineTuning = string.Empty;

            LoadPresetTuningModes();
            return Task.FromResult(true);
        });
    }

    private async Task OpenInfoAsync() => await DialogService.DisplayInfoMessage(AppResources.FineTuningTitle, CurrentModuleType == ModuleTypes.GTS ? AppResources.FineTuningInfo : AppResources.FineTuningInfoXlr);

    private async Task<bool> SetDriveTuningModeAsync(DriveModeWithMapping driveModeWithMapping)
    {
        // With no device object yet, it is looked up from the profile's registered tuning product
        // and reconnected if its state is not Connected before the mode is sent.
        if (_activeChipModuleManager.TuningBluetoothDevice == null)
        {
            await _activeChipModuleManager.UpdateConnectedTuningDeviceByRegisteredProductAsync(_activeCarProfile.RegisteredTuningProduct);
        }

        if (_activeChipModuleManager.TuningBluetoothDevice != null && _activeChipModuleManager.TuningBluetoothDevice.Device.State != DeviceState.Connected)
        {
            await _activeChipModuleManager.ConnectToTuningDeviceAsync(true);
        }

        return await _activeChipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(driveModeWithMapping);
    }

    /// <summary>
    /// Same look-up and connect sequence as the tuning path, but for the XLR device, wrapping the
    /// mapping and mode into a DriveModeWithMapping.
    /// </summary>
    private async Task<bool> SetDriveXlrModeAsync(int mapping, DriveMode driveMode)
    {
        if (_activeChipModuleManager.XlrBluetoothDevice == null)
        {
            await _activeChipModuleManager.UpdateConnectedXlrDeviceByRegisteredProductAsync(_activeCarProfile.RegisteredXlrProduct);
        }

        if (_activeChipModuleManager.XlrBluetoothDevice != null && _activeChipModuleManager.XlrBluetoothDevice.Device.State != DeviceState.Connected)
        {
            await _activeChipModuleManager.ConnectToXlrDeviceAsync(true);
        }

        return await _activeChipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(new DriveModeWithMapping { DriveMode = driveMode, Mapping = mapping});
    }

    private async Task ChangeTuningAsync(
        Func<bool> validationFunction,
        Func<int> newPresetFunction,
        DriveMode changingDriveMode)
    {
        // The validation runs against the cached fields before the new value is computed, so a
        // rejected step leaves device, profile and labels untouched.
        if (validationFunction.Invoke())
        {
            var newPreset = newPresetFunction.Invoke();

            // Only the live drive mode goes to the hardware; if the device rejects it, the method
            // returns before the profile is modified.
            if (_currentDriveMode == changingDriveMode)
            {
                if (!await SetDriveTuningModeAsync(new DriveModeWithMapping()
                {
                    DriveMode = changingDriveMode,
                    Mapping = newPreset,
                }))
                {
                    return;
                }
            }

            // Writes into the in-memory profile first, since UpdateCarProfileAsync persists the
            // whole object.
            if (changingDriveMode == DriveMode.Eco)
            {
                _activeCarProfile.RegisteredTuningProduct.EcoMapping = newPreset;
            }
            else if (changingDriveMode == DriveMode.Sport)
            {
                _activeCarProfile.RegisteredTuningProduct.SportMapping = newPreset;
            }
            else if (changingDriveMode == DriveMode.Race)
            {
                _activeCarProfile.RegisteredTuningProduct.RaceMapping = newPreset;
            }

            // The cache, label and analytics event change only when persisting reports success; on
            // false the cached field still holds the old value.
            if (await CarProfilesRepository.UpdateCarProfileAsync(_activeCarProfile))
            {
                if (changingDriveMode == DriveMode.Eco)
                {
                    _tuningEco = newPreset;
                    EcoFineTuning = _tuningEco.ToString();
                }
                else if (changingDriveMode == DriveMode.Sport)
                {
                    _tuningSport = newPreset;
                    SportFineTuning = _tuningSport.ToString();
                }
                else if (changingDriveMode == DriveMode.Race)
                {
                    _tuningRace = newPreset;
                    RaceFineTuning = _tuningRace.ToString();
                }
                LogPresetChange(CurrentModuleType, changingDriveMode, newPreset);
            }
        }
    }

    private async Task ChangeXlrAsync(
        Func<bool> validationFunction,
        Func<int> newPresetFunction,
        DriveMode changingDriveMode)
    {
        // Same sequence as ChangeTuningAsync, but for the XLR product, the XLR cache and the XLR
        // device call.
        if (validationFunction.Invoke())
        {
            var newPreset = newPresetFunction.Invoke();

            if (_currentDriveMode == changingDriveMode)
            {
                if (!await SetDriveXlrModeAsync(newPreset, changingDriveMode))
                {
                    return;
                }
            }

            if (changingDriveMode == DriveMode.Eco)
            {
                _activeCarProfile.RegisteredXlrProduct.EcoMapping = newPreset;
            }
            else if (changingDriveMode == DriveMode.Sport)
            {
                _activeCarProfile.RegisteredXlrProduct.SportMapping = newPreset;
            }
            else if (changingDriveMode == DriveMode.Race)
            {
                _activeCarProfile.RegisteredXlrProduct.RaceMapping = newPreset;
            }

            if (await CarProfilesRepository.UpdateCarProfileAsync(_activeCarProfile))
            {
                if (changingDriveMode == DriveMode.Eco)
                {
                    _xlrEco = newPreset;
                    EcoFineTuning = _xlrEco.ToXlrMapping().ToString();
                }
                else if (changingDriveMode == DriveMode.Sport)
                {
                    _xlrSport = newPreset;
                    SportFineTuning = _xlrSport.ToXlrMapping().ToString();
                }
                else if (changingDriveMode == DriveMode.Race)
                {
                    _xlrRace = newPreset;
                    RaceFineTuning = _xlrRace.ToXlrMapping().ToString();
                }
                LogPresetChange(CurrentModuleType, changingDriveMode, newPreset);
            }
        }
    }

    private async Task IncreaseRaceModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // The race ceiling depends on the GTS module type: RemapS modules use MaxRsTuningMode,
            // all others use MaxTuningMode.
            await ChangeTuningAsync( 
                validationFunction: () => CurrentGtsModuleType == TuningModuleType.RemapS ? _tuningRace < TuningConstants.MaxRsTuningMode : _tuningRace < TuningConstants.MaxTuningMode,
                newPresetFunction: () => _tuningRace + 1,
                changingDriveMode: DriveMode.Race);
        }
        else if(CurrentModuleType == ModuleTypes.Xlr)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrRace < TuningConstants.MaxXlrMode,
                newPresetFunction: () => _xlrRace.IncreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Race);
        }
    }

    private async Task DecreaseRaceModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // Race may only drop while it stays above sport: race 6 and sport 4 give 6 > 5, so
            // race becomes 5; at race 5 the check 5 > 5 fails.
            await ChangeTuningAsync(
                validationFunction: () => _tuningRace > _tuningSport + 1,
                newPresetFunction: () => _tuningRace - 1,
                changingDriveMode: DriveMode.Race);
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrRace > TuningConstants.MinXlrMode,
                newPresetFunction: () => _xlrRace.DecreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Race);
        }
    }

    private async Task IncreaseSportModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // Uses the same condition as decreasing race, because both steps narrow the same
            // race–sport gap.
            await ChangeTuningAsync(
                validationFunction: () => _tuningRace > _tuningSport + 1,
                newPresetFunction: () => _tuningSport + 1,
                changingDriveMode: DriveMode.Sport);
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrSport < TuningConstants.MaxXlrMode,
                newPresetFunction: () => _xlrSport.IncreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Sport);
        }
    }

    private async Task DecreaseSportModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // Sport may only drop while it stays above eco, mirroring the race–sport rule.
            await ChangeTuningAsync(
                validationFunction: () => _tuningSport > _tuningEco + 1,
                newPresetFunction: () => _tuningSport - 1,
                changingDriveMode: DriveMode.Sport);
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrSport > TuningConstants.MinXlrMode,
                newPresetFunction: () => _xlrSport.DecreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Sport);
        }
    }

    private async Task IncreaseEcoModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // Raising eco narrows the sport–eco gap, so it shares the condition used for
            // decreasing sport.
            await ChangeTuningAsync(
                validationFunction: () => _tuningSport > _tuningEco + 1,
                newPresetFunction: () => _tuningEco + 1,
                changingDriveMode: DriveMode.Eco);
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrEco < TuningConstants.MaxXlrMode,
                newPresetFunction: () => _xlrEco.IncreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Eco);
        }
    }

    private async Task DecreaseEcoModeAsync()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            await ChangeTuningAsync(
                validationFunction: () => _tuningEco > TuningConstants.MinTuningMode,
                newPresetFunction: () => _tuningEco - 1,
                changingDriveMode: DriveMode.Eco);
        }
        else if (_xlrEco > TuningConstants.MinXlrMode)
        {
            await ChangeXlrAsync(
                validationFunction: () => _xlrEco > TuningConstants.MinXlrMode,
                newPresetFunction: () => _xlrEco.DecreaseXlrPreset(_registeredModules == RegisteredModules.GtsWithXlr),
                changingDriveMode: DriveMode.Eco);
        }
    }

    private void LoadPresetTuningModes()
    {
        // Copies the three mappings of the selected module from the profile into the cache, then
        // renders the labels from them.
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            _tuningRace = _activeCarProfile.RegisteredTuningProduct.RaceMapping;
            _tuningSport = _activeCarProfile.RegisteredTuningProduct.SportMapping;
            _tuningEco = _activeCarProfile.RegisteredTuningProduct.EcoMapping;

            RaceFineTuning = _tuningRace.ToString();
            SportFineTuning = _tuningSport.ToString();
            EcoFineTuning = _tuningEco.ToString();
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            _xlrRace = _activeCarProfile.RegisteredXlrProduct.RaceMapping;
            _xlrSport = _activeCarProfile.RegisteredXlrProduct.SportMapping;
            _xlrEco = _activeCarProfile.RegisteredXlrProduct.EcoMapping;

            // XLR labels show the mapping name of the converted value, not the raw number.
            RaceFineTuning = _xlrRace.ToXlrMapping().XlrMappingName;
            SportFineTuning = _xlrSport.ToXlrMapping().XlrMappingName;
            EcoFineTuning = _xlrEco.ToXlrMapping().XlrMappingName;
        }
        // Refreshes the buttons so they match the values just loaded.
        SetPlusMinusButtonState();
    }

    private void SetPlusMinusButtonState()
    {
        if (CurrentModuleType == ModuleTypes.GTS)
        {
            // Everything is disabled first and then enabled per rule, so no state from the
            // previous module stays. Example: race 6, sport 4, eco 2 enables race down, sport up,
            // sport down and eco up.
            RaceIncreaseButtonEnable = RaceDecreaseButtonEnable = SportIncreaseButtonEnable = SportDecreaseButtonEnable = EcoIncreaseButtonEnable = EcoDecreaseButtonEnable = false;

            // The race ceiling here mirrors the check in IncreaseRaceModeAsync.
            if (CurrentGtsModuleType == TuningModuleType.RemapS)
            {
                if (_tuningRace < TuningConstants.MaxRsTuningMode)
                {
                    RaceIncreaseButtonEnable = true;
                }
            }
            else
            {
                if (_tuningRace < TuningConstants.MaxTuningMode)
                {
                    RaceIncreaseButtonEnable = true;
                }
            }

            // One gap check drives two buttons, because lowering race and raising sport narrow the
            // same gap.
            if (_tuningRace > _tuningSport + 1)
            {
                RaceDecreaseButtonEnable = SportIncreaseButtonEnable = true;
            }

            if (_tuningSport > _tuningEco + 1)
            {
                SportDecreaseButtonEnable = EcoIncreaseButtonEnable = true;
            }

            if (_tuningEco > TuningConstants.MinTuningMode)
            {
                EcoDecreaseButtonEnable = true;
            }
        }
        else if (CurrentModuleType == ModuleTypes.Xlr)
        {
            RaceIncreaseButtonEnable = RaceDecreaseButtonEnable = SportIncreaseButtonEnable = SportDecreaseButtonEnable = EcoIncreaseButtonEnable = EcoDecreaseButtonEnable = false;

            // Each XLR mode is bounded on its own by the RPlus and EPlus mapping values, with no
            // ordering between modes.
            if (_xlrEco < XlrMapping.RPlus.Mapping)
            {
                EcoIncreaseButtonEnable = true;
            }

            if (_xlrSport < XlrMapping.RPlus.Mapping)
            {
                SportIncreaseButtonEnable = true;
            }

            if (_xlrRace < XlrMapping.RPlus.Mapping)
            {
                RaceIncreaseButtonEnable = true;
            }

            if (_xlrEco > XlrMapping.EPlus.Mapping)
            {
                EcoDecreaseButtonEnable = true;
            }

            if (_xlrSport > XlrMapping.EPlus.Mapping)
            {
                SportDecreaseButtonEnable = true;
            }

            if (_xlrRace > XlrMapping.EPlus.Mapping)
            {
                RaceDecreaseButtonEnable = true;
            }
        }
    }

    private async Task LoadWarmupTimerAsync()
    {
        try
        {
            using CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            // The device read is cancelled after three seconds.
            cancellationTokenSource.CancelAfter(3000);

            if (_activeChipModuleManager.TuningBluetoothDevice != null)
            {
                // Without a tuning device object the timer keeps its previous value.
                WarmUpTimerFineTuning = await _activeChipModuleManager.TuningBluetoothDevice.GetWarmUpTimerAsync(cancellationTokenSource.Token);
            }

        }
        catch (Exception ex)
        {
            // The error is logged and rethrown, so OnNavigatedTo's catch reports it to the user.
            _logger?.LogError(ex, "Error at LoadWarmupTimerAsync");
            throw;
        }
    }

    private async Task TryUpdateWarmupTimerAsync()
    {
        await ProcessingHandler(async () =>
        {
            // One five-second token covers both the set and the save calls.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            try
            {
                cancellationTokenSource.CancelAfter(5000);

                var setWarmUpTimerResponse = await _activeChipModuleManager.TuningBluetoothDevice.SetWarmUpTimerAsync(WarmUpTimerFineTuning, cancellationTokenSource.Token);

                // If the timeout has expired during the set call, this throws and the save call is
                // skipped.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                var saveWarmUpTimerResponse = await _activeChipModuleManager.TuningBluetoothDevice.SaveWarmUpTimerAsync(cancellationTokenSource.Token);

                // The analytics event is sent only when both device calls report success.
                if (setWarmUpTimerResponse && saveWarmUpTimerResponse)
                {
                    Analytics.TrackEvent(TrackEventNames.WarmupTimerChanged, new Dictionary<string, string>
                    {
                        {"timer-value", WarmUpTimerFineTuning.ToString() }
                    });
                }

                await Task.Delay(100);

                // The combined result tells ProcessingHandler whether the update worked.
                return setWarmUpTimerResponse && saveWarmUpTimerResponse;
            }
            finally
            {
                cancellationTokenSource?.Dispose();
            }
        }, errorMessage: AppResources.ErrorSavingWarmupTimer);
    }

    private async Task TryUpdateWarmupTimerAndNavigateBackAsync()
    {
        try
        {
            // The finally block navigates back even when the update throws; the exception still
            // propagates after navigation.
            await TryUpdateWarmupTimerAsync();
        }
        finally
        {
            await NavigationService.GoBackAsync();
        }
    }

    private void LogPresetChange(ModuleTypes moduleTypeChanged, DriveMode driveModeUpdated, int newPreset)
    {
        // The drive mode name becomes the property key, so a race change to 5 is recorded as
        // "Race" → "5" together with the chip type.
        Analytics.TrackEvent(TrackEventNames.ChangingPreset, new Dictionary<string, string>
                {
                    {TrackEventKeys.ChipType, moduleTypeChanged.ToString() },
                    {driveModeUpdated.ToString(), newPreset.ToString() }
                });
    }

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    /// <summary>
    /// Async void page callback; all failures are caught here, tracked and shown as a warning
    /// dialog, and IsBusy is cleared in finally.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        try
        {
            IsBusy = true;

            _activeCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync(loadProducts: true);

            // A missing profile is treated as having no registered modules.
            _registeredModules = _activeCarProfile != null ? _activeCarProfile.GetRegisteredModulesTypes() : RegisteredModules.None;

            // The XLR view is chosen only when the XLR is the sole registered module; every other
            // case, None included, starts on GTS.
            CurrentModuleType = _registeredModules == RegisteredModules.Xlr ? ModuleTypes.Xlr : ModuleTypes.GTS;

            LoadPresetTuningModes();

            if (_activeCarProfile != null)
            {
                // The GTS variant comes from the tuning product's serial number; when that is
                // missing, the enum's default value is used.
                CurrentGtsModuleType = _activeCarProfile.RegisteredTuningProduct?.SerialNumber?.GetGtsModuleTypeFromSerialNumber() ?? new TuningModuleType();
            }

            // Reading the timer needs a GTS module, so XLR-only and empty configurations skip it.
            if (_registeredModules == RegisteredModules.GtsWithXlr || _registeredModules == RegisteredModules.Gts)
            {
                await LoadWarmupTimerAsync();
            }
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);

            await DialogService.DisplayMessage(AppResources.Warning,
                   AppResources.ErrorLoadingFineTuningData,
                   AppResources.OkMessage);
        }
        finally
        {
            IsBusy = false;
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A null query value falls back to DriveMode.Driving; a non-null value is cast to
        // DriveMode.
        _currentDriveMode = query[NavigationParameterKeys.CurrentDriveMode] is { } currentDriveMode ? (DriveMode)currentDriveMode : DriveMode.Driving;
    }
}

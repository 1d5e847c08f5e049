/*
 * Drive-settings page state for a car's tuning module and its XLR or Rx module, kept in step over
 * Bluetooth. On arrival the page loads the active car profile, works out which modules it
 * registers, reconnects or re-pairs the devices, and then runs a reload: read each device's drive
 * mode, save changed mappings into the profile, set the online/OBD/warmup/car-switch flags, and
 * read the smart-feature switches. Commands send drive modes, off states and smart-feature toggles
 * to the devices. Device connect, disconnect and mapping events lead back into the same reload or
 * overlay path. Almost every branch depends on RegisteredModules, so it must be set before any
 * device work runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Types;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Maui.Timers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Helpers;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;
using TorlaNor.ViewModels.Controls;
using TorlaNor.ViewModels.Shared;
using TorlaNor.Common.Maui.Helpers;
using DrivingModeHelper = TorlaNor.ViewModels.DrivingModeHelper;
using Timer = TorlaNor.Common.Maui.Timers.Timer;

namespace TorlaNor.ViewModels;

public partial class DriveSettingsPageViewModel : BaseViewModel, INavigationAware
{
    #region Constructors
    /// <summary>
    /// Receives both the real and the demo chip module manager and uses whichever matches the
    /// session's demo flag, here and again on each later demo-mode switch. Event wiring happens
    /// only here and in UpdateStateOnDemoModeSwitch, so every handler below depends on the manager
    /// chosen at that moment.
    /// </summary>
    public DriveSettingsPageViewModel(
        ICarProfilesRepository carProfilesRepository,
        ISystemBluetoothService systemBluetoothService,
        ISerialNumberValidatorService serialNumberValidatorService,
        IChipModuleManager chipModuleManager,
        IDemoChipModuleManager demoChipModuleManager,
        IWarmupTimerService warmupTimerService,
        IPinContainer pinContainer,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IPeripheralsStatusMonitorService peripheralsStatusMonitorService,
        ILogger logger,
        IServiceProvider serviceProvider,
        IBluetoothAddressResolveService bluetoothAddressResolveService) : base(serviceProvider)
    {
        CarProfilesRepository = carProfilesRepository;
        // The repository is told the demo state up front, so profile reads and writes go to the
        // store that matches the chosen chip manager.
        CarProfilesRepository.IsDemoMode = UserSession.IsInDemoMode;

        _torlaNorSettingsFacade = torlaNorSettingsFacade;
        PinContainer = pinContainer;
        _systemBluetoothService = systemBluetoothService;
        // Every device call in this class goes through this field, so reassigning it (on a
        // demo-mode switch) redirects all later commands and reloads.
        _activeChipModuleManager = UserSession.IsInDemoMode ? demoChipModuleManager : chipModuleManager;
        _serialNumberValidatorService = serialNumberValidatorService;
        _peripheralsStatusMonitorService = peripheralsStatusMonitorService;
        _logger = logger;
        _bluetoothAddressResolveService = bluetoothAddressResolveService;

        // One-shot delay for the "switch car" option. SetCarProfileSwitch starts it when no
        // registered module is online, and after 5 seconds the callback shows the option and stops
        // itself. Anything that stops the timer first keeps the option hidden.
        _showSwitchCarTimer = new(TimeSpan.FromSeconds(5),
            () =>
            {
                CanSwitchProfiles = true;
                _showSwitchCarTimer?.Stop();
                return Task.CompletedTask;
            });
        // Sport is the fallback mode remembered before any real mode has been seen. The
        // CurrentDriveMode setter copies it into LastSelectedMode when the devices report OBD.
        _lastSelectedMode = DriveMode.Sport;

        // The warmup view model shares this page's menu and info commands and the same chip
        // manager. UpdateStateOnDemoModeSwitch later replaces that manager and service on the same
        // instance.
        WarmupTimerViewModel = new SmartWarmupTimerViewModel(warmupTimerService, _activeChipModuleManager, _torlaNorSettingsFacade, _logger)
        {
            OpenMenuCommand = OpenMenuCommand,
            InfoCommand = InfoCommand
        };
        // After the warmup timer ends, the page reloads with device repair but without dropping
        // either module, so the normal drive-mode state replaces the warmup overlay.
        WarmupTimerViewModel.OnWarmupTimerEnd += async () => { await ReloadStateAsync(false, false); };

        // SwitchOn raises OnSwitchOn after sending the modes, and this handler reloads so the page
        // shows what the devices now report rather than what was requested.
        OnSwitchOn += async () => { await ReloadStateAsync(false, false); };

        // The same four handlers are removed from the old manager and added to the new one in
        // UpdateStateOnDemoModeSwitch. Keep both places in step when adding device events.
        _activeChipModuleManager.TuningDeviceConnected += TuningDeviceConnected;
        _activeChipModuleManager.TuningDeviceDisconnected += TuningDeviceDisconnected;
        _activeChipModuleManager.XlrDeviceConnected += XlrDeviceConnected;
        _activeChipModuleManager.XlrDeviceDisconnected += XlrDeviceDisconnected;

        // Only a value that is present and different replaces the count, so a null report leaves
        // the previous count on screen. ReloadStateAsync also overwrites it from the monitor's
        // NoOfErrors.
        _peripheralsStatusMonitorService.OnNoOfOdbErrorsChanged += (_, e) =>
        {
            if (e.NoOfObdErrors.HasValue && e.NoOfObdErrors.Value != NumberOfObdErrors)
            {
                NumberOfObdErrors = e.NoOfObdErrors.Value;
            }
        };
        // Starts as connected, so ControllerConnectionCheck shows nothing until something in the
        // class sets this to false.
        IsControllerConnected = true;

        // The warmup service is fetched again from the service provider on each switch, and the
        // manager swap itself happens in UpdateStateOnDemoModeSwitch.
        UserSession.DemoModeChanged += async (_, isInDemoMode) =>
        {
            var warmupTimerService = ServiceProvider.GetService<IWarmupTimerService>();
            await UpdateStateOnDemoModeSwitch(isInDemoMode, chipModuleManager, demoChipModuleManager, warmupTimerService, torlaNorSettingsFacade);
        };
    }
    #endregion
    /// <summary>
    /// Only in protected for tests purposes
    /// </summary>
    protected readonly IPinContainer PinContainer;
    protected ICarProfilesRepository CarProfilesRepository;
    /// <summary>
    /// The current real or demo manager. It is swapped at runtime, so read it at the point of use
    /// rather than caching its devices.
    /// </summary>
    protected IChipModuleManager _activeChipModuleManager;
    private readonly ISystemBluetoothService _systemBluetoothService;
    private readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;
    private readonly ISerialNumberValidatorService _serialNumberValidatorService;
    private readonly IPeripheralsStatusMonitorService _peripheralsStatusMonitorService;
    private readonly ILogger _logger;
    private readonly IBluetoothAddressResolveService _bluetoothAddressResolveService;
    /// <summary>
    /// Created in the constructor with a 5-second interval. Start and Stop are called only from
    /// SetCarProfileSwitch and from its own callback.
    /// </summary>
    private readonly Timer _showSwitchCarTimer;
    /// <summary>
    /// Loaded on navigation and reloaded after every preset sync, and set to null on leaving the
    /// page. Several methods dereference it without a null check, so they rely on OnNavigatedTo
    /// having run first.
    /// </summary>
    private ICarProfile? _activeCarProfile;

    /// <summary>
    /// Each [ObservableProperty] field becomes a generated public property (IsTuningOnline,
    /// IsXlrRxOnline and so on), and the code assigns through those properties so the view is
    /// notified.
    /// </summary>
    [ObservableProperty]
    private bool _isTuningOnline;
    [ObservableProperty]
    private bool _isXlrRxOnline;
    [ObservableProperty]
    private bool _isObdConnected;
    [ObservableProperty]
    private bool _isControllerConnected;
    [ObservableProperty]
    private int _numberOfObdErrors;
    /// <summary>
    /// The *Enabled flags say whether a smart feature is offered at all (set in
    /// CheckSmartFeaturesAvailabilityAsync). The *On flags below hold its current device state.
    /// </summary>
    [ObservableProperty]
    private bool _antiTheftEnabled;
    [ObservableProperty]
    private bool _limiterEnabled;
    [ObservableProperty]
    private bool _valetEnabled;
    [ObservableProperty]
    private bool _limiterOn;
    [ObservableProperty]
    private bool _antiTheftOn;
    [ObservableProperty]
    private bool _valetOn;
    [ObservableProperty]
    private string _serialNumberTuning;
    [ObservableProperty]
    private string _carDescription;
    /// <summary>
    /// Which module combination the active profile registers: Tuning, Xlr, Rx or TuningXlrRx. It is
    /// set only in OnNavigatedTo, and every command and reload branches on it.
    /// </summary>
    [ObservableProperty]
    private RegisteredModules _registeredModules;
    /// <summary>
    /// Backing field for IsDeactivatedMode, held by hand so its setter can refresh command
    /// availability.
    /// </summary>
    private bool _isDeactivatedMode;
    /// <summary>
    /// Shown only after the switch-car timer has run its 5 seconds, and cleared as soon as a
    /// registered module is found online.
    /// </summary>
    [ObservableProperty]
    private bool _canSwitchProfiles;

    /// <summary>
    /// Milliseconds to wait after a device reconnects before reloading, so the address-resolve
    /// rescan can finish first.
    /// </summary>
    private readonly int _recoveryAfterReconnectionTime = 5000;
    /// <summary>
    /// Last drive mode other than OBD that was assigned to CurrentDriveMode. It seeds
    /// LastSelectedMode when the devices go to OBD.
    /// </summary>
    private DriveMode _lastSelectedMode;
    /// <summary>
    /// Profile count read on navigation. SetCarProfileSwitch only offers a switch when it is above
    /// 1.
    /// </summary>
    private int _availableCarProfiles;
    /// <summary>
    /// Re-entrancy guard for ReloadStateAsync. A reload requested while one is running is dropped,
    /// not queued.
    /// </summary>
    private bool _isloading;

    /// <summary>
    /// Raised at the end of TuningOnSync whether or not the device calls succeeded.
    /// </summary>
    public event Action OnSwitchOn;

    #region Commands

    /// <summary>
    /// Generates SwitchOnCommand. SwitchOff also calls this method when the page is deactivated,
    /// which makes the off button act as a toggle.
    /// </summary>
    [RelayCommand]
    private async Task SwitchOn()
    {
        await TuningOnSync();
    }

    /// <summary>
    /// Re-sends the last active drive mode to each registered device to leave the OBD/off state.
    /// The tuning and XLR parts have separate try blocks, so a failure on one device does not stop
    /// the other.
    /// </summary>
    private async Task TuningOnSync()
    {
        try
        {
            if (RegisteredModules is RegisteredModules.TuningXlrRx or RegisteredModules.Tuning)
            {
                // When LastSelectedMode is None it falls back to Sport. For example, None with a
                // Tuning-only profile looks up the profile's Sport tuning preset.
                DriveModeWithMapping tuningDriveModeWithMapping = DrivingModeHelper.GetTuningPresetValueFromDrivingMode(
                    LastSelectedMode == DriveMode.None ? DriveMode.Sport : LastSelectedMode,
                    _activeCarProfile,
                    _logger);
                if (_activeChipModuleManager.TuningBluetoothDevice != null && tuningDriveModeWithMapping != null)
                {
                    await _activeChipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(tuningDriveModeWithMapping);
                }
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, $"Error executing TuningOnSync");
        }
        try
        {
            // Rx uses its own preset table. Xlr and TuningXlrRx both use the XLR table, and so
            // does the fallback from None to Sport.
            if (RegisteredModules is RegisteredModules.TuningXlrRx or RegisteredModules.Rx or RegisteredModules.Xlr)
            {
                DriveModeWithMapping xlrDriveModeWithMapping = RegisteredModules == RegisteredModules.Rx
                    ? DrivingModeHelper.GetRxPresetValueFromDrivingMode(
                        LastSelectedMode == DriveMode.None ? DriveMode.Sport : LastSelectedMode,
                        _activeCarProfile,
                        _logger)
                    : DrivingModeHelper.GetXlrPresetValueFromDrivingMode(
                        LastSelectedMode == DriveMode.None ? DriveMode.Sport : LastSelectedMode,
                        _activeCarProfile,
                        _logger);
                if (_activeChipModuleManager.XlrBluetoothDevice != null && xlrDriveModeWithMapping != null)
                {
                    await _activeChipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(xlrDriveModeWithMapping);
                }
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, $"Error executing TuningOnSync");
        }

        // Raised even if both sends failed, so the handler's reload decides the final page state.
        OnSwitchOn?.Invoke();
    }

    /// <summary>
    /// Mode restored by TuningOnSync. The CurrentDriveMode setter fills it from _lastSelectedMode
    /// when OBD is reported.
    /// </summary>
    public DriveMode LastSelectedMode { get; set; }

    /// <summary>
    /// Puts each registered device into OBD mode using its own disable mapping, then updates the
    /// overlays from only the sends that succeeded.
    /// </summary>
    [RelayCommand]
    private async Task SwitchOff()
    {
        // When already deactivated, the same command switches back on instead.
        if (IsDeactivatedMode)
        {
            await SwitchOn();
            return;
        }

        // These stay null for a module that is not registered, missing, rejected the command or
        // threw. SetupDrivingModeState then treats that module as reporting no mode.
        DriveModeWithMapping? appliedNewTuning = null;
        DriveModeWithMapping? appliedNewXlr = null;
        try
        {
            // The tuning device gets DriveMode.OBD with the tuning disable mapping.
            var newTuningOff = new DriveModeWithMapping
            {
                DriveMode = DriveMode.OBD,
                Mapping = TuningConstants.DisableTuningValue
            };

            if ((RegisteredModules == RegisteredModules.TuningXlrRx ||
                RegisteredModules == RegisteredModules.Tuning) &&
                _activeChipModuleManager.TuningBluetoothDevice != null &&
                await _activeChipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(newTuningOff))
            {
                appliedNewTuning = newTuningOff;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        try
        {
            // The XLR/Rx device gets DriveMode.OBD with its own disable mapping constant, separate
            // from the tuning one.
            var newTuningOff = new DriveModeWithMapping
            {
                DriveMode = DriveMode.OBD,
                Mapping = TuningConstants.DisableXlrValue
            };

            if ((RegisteredModules == RegisteredModules.TuningXlrRx ||
                RegisteredModules == RegisteredModules.Xlr ||
                RegisteredModules == RegisteredModules.Rx) &&
                _activeChipModuleManager.XlrBluetoothDevice != null &&
                await _activeChipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(newTuningOff))
            {
                appliedNewXlr = newTuningOff;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        try
        {
            // The true flag marks a requested off. For a TuningXlrRx profile outside demo mode
            // where both sends succeeded, both modes are OBD, CurrentDriveMode receives OBD, and
            // the page enters deactivated mode.
            SetUpOverlays(new DrivingModeResult { TuningDriveModeWithMapping = appliedNewTuning, XlrDriveModeWithMapping = appliedNewXlr }, true);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        // Tracked after every attempt, whatever the outcome of the sends.
        Analytics.TrackEvent(TrackEventNames.TuningOff);
    }

    /// <summary>
    /// Disabled while deactivated. The IsDeactivatedMode setter refreshes this command's
    /// CanExecute.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanNotExecuteWhenInDisabledMode))]
    private async Task LimiterSwitch()
    {
        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            // Each toggle gets a 3-second budget. A timeout or a missing XLR device ends in the
            // catch and leaves LimiterOn unchanged.
            using var cts = new CancellationTokenSource();
            try
            {
                cts.CancelAfter(3000);
                var newLimiterValue = !LimiterOn;
                // The local flag flips only when the device confirms. Otherwise the switch keeps
                // showing the old state.
                if (await _activeChipModuleManager.XlrBluetoothDevice.SetLimiterModeAsync(newLimiterValue, cts.Token))
                {
                    LimiterOn = newLimiterValue;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError("LimiterSwitchCommand failed. " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Same pattern as LimiterSwitch: only for profiles with an XLR or Rx module, 3-second timeout,
    /// and state updated only on device confirmation.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanNotExecuteWhenInDisabledMode))]
    private async Task AntiTheft()
    {
        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            using var cts = new CancellationTokenSource();
            try
            {
                cts.CancelAfter(3000);
                var newAntiTheftOnValue = !AntiTheftOn;
                if (await _activeChipModuleManager.XlrBluetoothDevice.SetAntiTheftModeAsync(newAntiTheftOnValue, cts.Token))
                {
                    AntiTheftOn = newAntiTheftOnValue;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError("AntiTheftCommand failed. " + ex.Message);
            }
        }
    }
    /// <summary>
    /// Same confirm-then-update pattern for valet mode, with the same module check and timeout.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanNotExecuteWhenInDisabledMode))]
    private async Task Valet()
    {
        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            using var cts = new CancellationTokenSource();
            try
            {
                cts.CancelAfter(3000);
                var newValetOnValue = !ValetOn;
                if (await _activeChipModuleManager.XlrBluetoothDevice.SetValetModeAsync(newValetOnValue, cts.Token))
                {
                    ValetOn = newValetOnValue;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError("ValetCommand failed. " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Runs through ExecuteAsBusy, so the navigation happens inside the base class's busy handling.
    /// </summary>
    [RelayCommand]
    private async Task SwitchCar()
    {
        await ExecuteAsBusy(async () =>
        {
            await NavigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesSelection);
        });
    }

    /// <summary>
    /// ProcessingHandler wraps the attempt. The lambda returns true on success and false after an
    /// exception, and the finally always stops processing.
    /// </summary>
    [RelayCommand]
    private async Task ChangeDriveMode(DriveMode newDriveMode)
    {
        await ProcessingHandler(async () =>
        {
            try
            {
                // Returns flags per module. For example, a TuningXlrRx profile whose tuning send
                // succeeds and whose XLR send fails gives TuningSucceed | XlrFail.
                ChangeDriveModeResults changeDriveModeResult = await TrySetDriveModeAsync(newDriveMode);
                // This async void method is not awaited, so its OBD check may finish after
                // StopProcessingAsync in the finally has already run.
                SetGuiStateAsync(changeDriveModeResult, newDriveMode);
                return true;
            }
            catch (Exception ex)
            {
                _logger?.LogError("ChangeDriveModeCommand failed. " + ex.Message);
                // An exception clears the drive mode and all three status flags, rather than
                // leaving a partly applied state on screen.
                SetUndefinedState();
                return false;
            }
            finally
            {
                await StopProcessingAsync();
            }
        });
    }

    /// <summary>
    /// An Rx-only profile gets Rx-specific text. Every other module combination uses the general
    /// drive-settings text.
    /// </summary>
    [RelayCommand]
    private Task Info()
    {
        var title = RegisteredModules == RegisteredModules.Rx
            ? AppResources.RxDriveSettingsMenuItem
            : AppResources.DriveSettingsMenuItem;
        var message = RegisteredModules == RegisteredModules.Rx
            ? AppResources.RxDriveSettingsInfo
            : AppResources.DriveSettingsInfo;
        return DialogService.DisplayInfoMessage(title, message);
    }

    /// <summary>
    /// The current mode is passed as a route parameter, so the fine-tuning page opens on the mode
    /// shown here.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanNotExecuteWhenInDisabledMode))]
    private async Task GoToFineTuning()
    {
        await ExecuteAsBusy(async () =>
        {
            await NavigationService.NavigateToAsync(
                NavigationRoutes.FineTuneRoute,
                routeParameters: new Dictionary<string, object> { { NavigationParameterKeys.CurrentDriveMode, CurrentDriveMode } });
        });
    }

    #endregion

    /// <summary>
    /// CanExecute for the smart-feature and fine-tuning commands. It is re-evaluated only when
    /// IsDeactivatedMode is set.
    /// </summary>
    private bool CanNotExecuteWhenInDisabledMode()
    {
        return !IsDeactivatedMode;
    }

    /// <summary>
    /// Help is shown only when OBD is not connected. When connected, tapping the indicator does
    /// nothing.
    /// </summary>
    [RelayCommand]
    private async Task ObdConnectionCheck()
    {
        if (IsObdConnected)
        {
            return;
        }
        await ExecuteAsBusy(async () =>
        {
            var title = AppResources.ObdConnectionInfoTitle;
            var message = AppResources.ObdConnectionInfoMessage;
            await DialogService.DisplayInfoMessage(title, message);
        });
    }

    [RelayCommand]
    private async Task ControllerConnectionCheck()
    {
        if (IsControllerConnected)
        {
            return;
        }
        await ExecuteAsBusy(async () =>
        {
            var title = AppResources.ControllerConnectionInfoTitle;
            var message = AppResources.ControllerConnectionInfoMessage;
            await DialogService.DisplayInfoMessage(title, message);
        });
    }

    /// <summary>
    /// Moves the four connection handlers from the old manager to the new one before swapping, so
    /// neither manager keeps calling into this page twice, then points the repository and the
    /// warmup view model at the new mode.
    /// </summary>
    private async Task UpdateStateOnDemoModeSwitch(
        bool isInDemoMode,
        IChipModuleManager chipModuleManager,
        IDemoChipModuleManager demoChipModuleManager,
        IWarmupTimerService warmupTimerService,
        ITorlaNorSettingsFacade torlaNorSettingsFacade)
    {
        _activeChipModuleManager.TuningDeviceConnected -= TuningDeviceConnected;
        _activeChipModuleManager.TuningDeviceDisconnected -= TuningDeviceDisconnected;
        _activeChipModuleManager.XlrDeviceConnected -= XlrDeviceConnected;
        _activeChipModuleManager.XlrDeviceDisconnected -= XlrDeviceDisconnected;

        // From here on every command, reload and repair uses the newly chosen manager.
        _activeChipModuleManager = isInDemoMode ? demoChipModuleManager : chipModuleManager;

        CarProfilesRepository.IsDemoMode = isInDemoMode;

        _activeChipModuleManager.TuningDeviceConnected += TuningDeviceConnected;
        _activeChipModuleManager.TuningDeviceDisconnected += TuningDeviceDisconnected;
        _activeChipModuleManager.XlrDeviceConnected += XlrDeviceConnected;
        _activeChipModuleManager.XlrDeviceDisconnected += XlrDeviceDisconnected;

        // The warmup view model has its own references, so they are replaced here as well.
        WarmupTimerViewModel.WarmupTimerService = warmupTimerService;
        WarmupTimerViewModel.ChipModuleManager = _activeChipModuleManager;
    }

    /// <summary>
    /// Hooked on navigation and unhooked on leaving. Only a real change updates the flag, and only
    /// a change to connected starts a full reload.
    /// </summary>
    private async void OnObdPeripheralConnectionChanged(object sender, PeripheralCommunicationStatusChangedEventArgs changedCommStatus)
    {
        if (IsObdConnected != changedCommStatus.IsConnected)
        {
            IsObdConnected = changedCommStatus.IsConnected;
            if (IsObdConnected)
            {
                await ReloadStateAsync();
            }
        }
    }

    /// <summary>
    /// Reload with the XLR read skipped, so its mapping stays null and the XLR/Rx module shows as
    /// offline.
    /// </summary>
    private async void XlrDeviceDisconnected(object sender, EventArgs e)
    {
        await ReloadStateAsync(forceDropXlr: true);
    }

    /// <summary>
    /// Reload with the tuning read skipped, so the tuning module shows as offline.
    /// </summary>
    private async void TuningDeviceDisconnected(object sender, EventArgs e)
    {
        await ReloadStateAsync(forceDropTuninig: true);
    }

    /// <summary>
    /// Ignored unless the active profile has a tuning module. A null profile, as after leaving the
    /// page, counts as no tuning.
    /// </summary>
    private async void TuningDeviceConnected(object sender, EventArgs e)
    {
        try
        {
            if (_activeCarProfile?.HasTuning ?? false)
            {
                // Fixed 5000 ms wait from _recoveryAfterReconnectionTime before the reload, which
                // also runs device repair.
                await Task.Delay(_recoveryAfterReconnectionTime); //small delay is need to wait BluetoothAddressResolveService rescan is done, otherwise assert occur, because rescan isn't complete 
                await ReloadStateAsync();
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Reloads only for profiles with an XLR or Rx module, after the same 5000 ms wait as the
    /// tuning handler.
    /// </summary>
    private async void XlrDeviceConnected(object sender, EventArgs e)
    {
        try
        {
            _logger?.LogError("Xlr device connected");
            if (_activeCarProfile != null && (_activeCarProfile.HasXlr || _activeCarProfile.HasRx))
            {
                await Task.Delay(_recoveryAfterReconnectionTime); //small delay is need to wait BluetoothAddressResolveService rescan is done, otherwise assert occur, because rescan isn't complete 
                await ReloadStateAsync();
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Runs when the tuning device pushes a mapping change. It normalises the mapping against the
    /// profile, saves it as a local preset, mirrors the matching mode to the XLR device when both
    /// are registered, then redraws the overlays.
    /// </summary>
    private async void TuningMappingChanged(object sender, MappingEventArgs e)
    {
        try
        {
            if (_activeCarProfile != null && e.DriveModeWithMapping != null)
            {
                _logger?.LogError($"tuning changed changed to drivemode: {e.DriveModeWithMapping.DriveMode}, mapping: {e.DriveModeWithMapping.Mapping}");
                // The XLR preset is looked up from the tuning drive mode, so both devices end up
                // in the same named mode, each with its own mapping.
                var tuningDriveModeWithMapping = DrivingModeHelper.AdjustTuningDrivingMode(e.DriveModeWithMapping, _activeCarProfile, _logger);
                var newXlrDriveModeWithMapping = DrivingModeHelper.GetXlrPresetValueFromDrivingMode(e.DriveModeWithMapping.DriveMode, _activeCarProfile, _logger);
                // Saving may reload the profile, which replaces _activeCarProfile. The tuning
                // mapping computed above still refers to the earlier values.
                await SyncWithLocalMappingPresets(ModuleTypes.Tuning, tuningDriveModeWithMapping);
                // Only when both tuning and XLR/Rx are registered. A single-module profile has
                // nothing to mirror.
                if (RegisteredModules == RegisteredModules.TuningXlrRx)
                {
                    try
                    {
                        using var cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokenSource.CancelAfter(3000);
                        await _activeChipModuleManager.XlrBluetoothDevice?.SetDriveModeAsync(newXlrDriveModeWithMapping);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError($"GetDriveModeAsync tuning failed with {ex}");
                    }
                }
                // Waits 3 seconds before updating the view so the device firmware can finish
                // applying the change.
                await Task.Delay(3000);//small delay is need to wait until fw set all ont
                // The false flag marks this as a device-originated change rather than a requested
                // off.
                SetUpOverlays(new DrivingModeResult { TuningDriveModeWithMapping = tuningDriveModeWithMapping, XlrDriveModeWithMapping = newXlrDriveModeWithMapping }, false);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Pushed by the XLR device (subscribed in TryGettingDrivingModesAsync). A null value leaves
    /// ValetOn unchanged.
    /// </summary>
    private void ValetStatusChanged(object? sender, OnOffEventArgs e)
    {
        try
        {
            if (e.OnOff.HasValue)
            {
                ValetOn = e.OnOff.Value;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Same rule as valet: only a reported value replaces LimiterOn.
    /// </summary>
    private void LimiterStatusChanged(object? sender, OnOffEventArgs e)
    {
        try
        {
            if (e.OnOff.HasValue)
            {
                LimiterOn = e.OnOff.Value;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Same rule: only a reported value replaces AntiTheftOn.
    /// </summary>
    private void AntiTheftStatusChanged(object? sender, OnOffEventArgs e)
    {
        try
        {
            if (e.OnOff.HasValue)
            {
                AntiTheftOn = e.OnOff.Value;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }
    /// <summary>
    /// Mirror of TuningMappingChanged for XLR/Rx pushes. The XLR mapping is normalised and saved,
    /// and the tuning device is moved to the same named mode when both modules are registered.
    /// </summary>
    private async void XlrMappingChanged(object sender, MappingEventArgs e)
    {
        try
        {
            if (e.DriveModeWithMapping != null)
            {
                _logger?.LogError($"xlr changed changed to drivemode: {e.DriveModeWithMapping.DriveMode}, mapping: {e.DriveModeWithMapping.Mapping}");
                // Normalised with the XLR/Rx variant of the helper, which takes the profile's Rx
                // or XLR product into account.
                var xlrDriveModeWithMapping = DrivingModeHelper.AdjustXlrRxDrivingMode(e.DriveModeWithMapping, _activeCarProfile, _logger);
                // The tuning preset is looked up from the XLR drive mode, so the two devices stay
                // in the same named mode.
                var newTuningDriveModeWithMapping = DrivingModeHelper.GetTuningPresetValueFromDrivingMode(e.DriveModeWithMapping.DriveMode, _activeCarProfile, _logger);
                await SyncWithLocalMappingPresets(ModuleTypes.Xlr, xlrDriveModeWithMapping);
                if (RegisteredModules == RegisteredModules.TuningXlrRx)
                {
                    try
                    {
                        using var cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokenSource.CancelAfter(3000);
                        await _activeChipModuleManager.TuningBluetoothDevice?.SetDriveModeAsync(newTuningDriveModeWithMapping);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError($"GetDriveModeAsync tuning failed with {ex}");
                    }
                }
                await Task.Delay(3000);//small delay is need to wait until fw set all ont
                SetUpOverlays(new DrivingModeResult { TuningDriveModeWithMapping = newTuningDriveModeWithMapping, XlrDriveModeWithMapping = xlrDriveModeWithMapping }, false);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Used when a drive-mode change throws. None is not OBD, so this also clears deactivated mode
    /// through the CurrentDriveMode setter.
    /// </summary>
    private void SetUndefinedState()
    {
        CurrentDriveMode = DriveMode.None;
        IsTuningOnline = false;
        IsXlrRxOnline = false;
        IsObdConnected = false;
    }

    /// <summary>
    /// Updates the page after ChangeDriveMode. A module's success flag both marks it online and
    /// moves CurrentDriveMode to the requested mode, so one successful module is enough to show the
    /// new mode.
    /// </summary>
    private async void SetGuiStateAsync(ChangeDriveModeResults driveModeResult, DriveMode newDriveMode)
    {
        IRegisteredProduct? activeTuningDevice = null;
        var xlrRxState = false;
        // The tuning device counts as active only when its send succeeded. Its registered product
        // then drives the tuning online status.
        if ((RegisteredModules == RegisteredModules.TuningXlrRx ||
             RegisteredModules == RegisteredModules.Tuning) &&
            driveModeResult.HasFlag(ChangeDriveModeResults.TuningSucceed))
        {
            activeTuningDevice = _activeCarProfile?.RegisteredTuningProduct;
            CurrentDriveMode = newDriveMode;
        }

        // XLR/Rx success is a plain bool here, passed on to the online status and the car-switch
        // logic.
        if ((RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx) &&
            driveModeResult.HasFlag(ChangeDriveModeResults.XlrSucceed))
        {
            xlrRxState = true;
            CurrentDriveMode = newDriveMode;
        }

        // The helper works from the module set together with the active product or state. A null
        // product or a false state reads as offline for that module.
        IsTuningOnline = TitleStatusHelpers.IsTuningOnlineStatus(RegisteredModules, activeTuningDevice);
        IsXlrRxOnline = TitleStatusHelpers.IsXlrRxOnlineStatus(RegisteredModules, xlrRxState);
        IsObdConnected = await IsObdConnectedAsync();

        // If every registered module failed, this may start the switch-car timer.
        SetCarProfileSwitch(activeTuningDevice, xlrRxState);
    }

    /// <summary>
    /// Returns false for profiles without a tuning module and on any error.
    /// </summary>
    private async Task<bool> IsObdConnectedAsync()
    {
        if (RegisteredModules == RegisteredModules.TuningXlrRx || RegisteredModules == RegisteredModules.Tuning)
        {
            try
            {
                // A registered tuning product that is not an OBD type counts as connected without
                // asking the device.
                if (_activeCarProfile != null && _activeCarProfile.HasTuning && !_activeCarProfile.RegisteredTuningProduct.IsObd)
                {
                    return true;
                }
                using var cts = new CancellationTokenSource();
                // OBD status query limited to 500 ms. A timeout or a missing tuning device is
                // logged and returns false.
                cts.CancelAfter(500);
                return (await _activeChipModuleManager.TuningBluetoothDevice.GetObdPeripheralCommunicationStatusAsync(cts.Token)) == PeripheralCommunicationStatus.Connected;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
        }

        return false;
    }

    /// <summary>
    /// Sends the selected mode to each registered device and combines one success or fail flag per
    /// module. Unregistered modules add no flag, so an Xlr-only profile can return only XlrSucceed
    /// or XlrFail.
    /// </summary>
    private async Task<ChangeDriveModeResults> TrySetDriveModeAsync(DriveMode selectedDriveMode)
    {
        var result = ChangeDriveModeResults.None;
        bool tuningActionResult;
        if (RegisteredModules == RegisteredModules.TuningXlrRx || RegisteredModules == RegisteredModules.Tuning)
        {
            try
            {
                // If the tuning device reports a warmup timer, the warmup view is loaded and
                // TuningSucceed is returned at once. Neither device receives the new mode in that
                // case, not even the XLR/Rx device.
                var info = await GetWarmupTimerInfoAsync();
                if (info != null)
                {
                    await WarmupTimerViewModel.LoadAsync(info);
                    // A TuningXlrRx profile also returns only TuningSucceed here, so
                    // SetGuiStateAsync marks the XLR/Rx module offline.
                    return ChangeDriveModeResults.TuningSucceed;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
            tuningActionResult = false;
            try
            {
                var newTuningDriveModeWithMapping = DrivingModeHelper.GetTuningPresetValueFromDrivingMode(selectedDriveMode, _activeCarProfile, _logger);
                if (newTuningDriveModeWithMapping != null && _activeChipModuleManager.TuningBluetoothDevice != null)
                {
                    tuningActionResult = await _activeChipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(newTuningDriveModeWithMapping);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }

            if (tuningActionResult)
            {
                // Analytics records the module type and mode only for successful sends.
                result |= ChangeDriveModeResults.TuningSucceed;
                Analytics.TrackEvent(TrackEventNames.ChangedDrivingMode,
                    new Dictionary<string, string> { { TrackEventKeys.ChipType, ModuleTypes.Tuning.ToString() }, { TrackEventKeys.Mode, selectedDriveMode.ToString() } });
            }
            else
            {
                // Failure covers a null preset, a missing tuning device, a false reply and an
                // exception.
                result |= ChangeDriveModeResults.TuningFail;
            }
        }
        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            tuningActionResult = false;
            try
            {
                // Rx profiles use the Rx preset table. XLR and TuningXlrRx use the XLR table.
                var newDriveModeWithMapping = RegisteredModules == RegisteredModules.Rx
                    ? DrivingModeHelper.GetRxPresetValueFromDrivingMode(selectedDriveMode, _activeCarProfile, _logger)
                    : DrivingModeHelper.GetXlrPresetValueFromDrivingMode(selectedDriveMode, _activeCarProfile, _logger);
                if (newDriveModeWithMapping != null)
                {
                    // No null check on the XLR device here. A missing device ends in the catch and
                    // is reported as XlrFail.
                    tuningActionResult = await _activeChipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(newDriveModeWithMapping);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
            if (tuningActionResult)
            {
                result |= ChangeDriveModeResults.XlrSucceed;
                Analytics.TrackEvent(TrackEventNames.ChangedDrivingMode,
                    new Dictionary<string, string> { { TrackEventKeys.ChipType, ModuleTypes.Xlr.ToString() }, { TrackEventKeys.Mode, selectedDriveMode.ToString() } });
            }
            else
            {
                result |= ChangeDriveModeResults.XlrFail;
            }
        }
        return result;
    }

    /// <summary>
    /// Works out the single drive mode shown on screen from what each device reported, then sets
    /// the online flags and the car-switch visibility.
    /// </summary>
    private void SetupDrivingModeState(DrivingModeResult driveModeStatus, bool offDeviceRequested = false)
    {
        DriveMode tuningDriveMode = DriveMode.None;
        DriveMode xlrDriveMode = DriveMode.None;
        IRegisteredProduct? activeTuningDevice = null;
        var xlrRxState = false;
        // A tuning mode is read only if the tuning module is registered and reported a mapping.
        // The profile must be loaded here, because of the null-forgiving dereference.
        if ((RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Tuning) &&
            driveModeStatus.TuningDriveModeWithMapping != null)
        {
            tuningDriveMode = driveModeStatus.TuningDriveModeWithMapping.DriveMode;
            activeTuningDevice = _activeCarProfile!.RegisteredTuningProduct;
        }

        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            if (driveModeStatus.XlrDriveModeWithMapping != null)
            {
                xlrDriveMode = driveModeStatus.XlrDriveModeWithMapping.DriveMode;
            }
        }

        if (RegisteredModules == RegisteredModules.TuningXlrRx)
        {
            if (UserSession.IsInDemoMode)
            {
                // Demo mode prefers the tuning mode, then the XLR mode, then None, and returns
                // before the online flags and the car-switch state are updated.
                CurrentDriveMode = tuningDriveMode != DriveMode.None ? tuningDriveMode : xlrDriveMode != DriveMode.None ? xlrDriveMode : DriveMode.None;
                return;
            }
            else
            {
                // OBD is shown only when both report OBD. Otherwise the tuning mode wins if it is
                // not OBD, else the XLR mode. For example, tuning OBD with XLR Race shows Race,
                // and tuning Eco with XLR OBD shows Eco.
                CurrentDriveMode = tuningDriveMode == DriveMode.OBD && xlrDriveMode == DriveMode.OBD ? DriveMode.OBD :
                    tuningDriveMode != DriveMode.OBD ? tuningDriveMode :
                    xlrDriveMode != DriveMode.OBD ? xlrDriveMode :
                    DriveMode.OBD;
            }
        }
        else if (RegisteredModules == RegisteredModules.Tuning)
        {
            // A Tuning-only profile shows the tuning mode directly, which is None when nothing was
            // read.
            CurrentDriveMode = tuningDriveMode;
        }
        else if (RegisteredModules == RegisteredModules.Xlr || RegisteredModules == RegisteredModules.Rx)
        {
            CurrentDriveMode = xlrDriveMode;
        }

        if (RegisteredModules is RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            // The XLR/Rx module counts as online exactly when it reported a mapping.
            xlrRxState = driveModeStatus.XlrDriveModeWithMapping != null;
        }

        // The tuning product is non-null only when a tuning mapping was read, so a silent tuning
        // device shows as offline.
        IsTuningOnline = TitleStatusHelpers.IsTuningOnlineStatus(RegisteredModules, activeTuningDevice);
        IsXlrRxOnline = TitleStatusHelpers.IsXlrRxOnlineStatus(RegisteredModules, xlrRxState);
        SetCarProfileSwitch(activeTuningDevice, xlrRxState);
    }

    /// <summary>
    /// Page-level part of a reload: load or unload the warmup view from the tuning device, set the
    /// online and OBD flags and the car switch, then read the smart-feature states.
    /// </summary>
    private async Task TrySetPageStateAsync(DrivingModeResult drivingModeStatus)
    {
        IRegisteredProduct? activeTuningDevice = null;
        var xlrRxState = false;
        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Tuning)
        {
            if (drivingModeStatus.TuningDriveModeWithMapping != null)
            {
                activeTuningDevice = _activeCarProfile!.RegisteredTuningProduct;
            }

            // The warmup check runs for every tuning-bearing profile. No timer info unloads the
            // warmup view, which lets SetUpOverlays show the drive mode afterwards.
            var info = await GetWarmupTimerInfoAsync();
            if (info != null)
            {
                await WarmupTimerViewModel.LoadAsync(info);
            }
            else
            {
                await WarmupTimerViewModel.UnloadAsync();
            }
        }

        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            xlrRxState = drivingModeStatus.XlrDriveModeWithMapping != null;
        }

        IsTuningOnline = TitleStatusHelpers.IsTuningOnlineStatus(RegisteredModules, activeTuningDevice);
        IsXlrRxOnline = TitleStatusHelpers.IsXlrRxOnlineStatus(RegisteredModules, xlrRxState);
        // OBD status is queried again on each reload, not taken from the monitor event.
        IsObdConnected = await IsObdConnectedAsync();

        SetCarProfileSwitch(activeTuningDevice, xlrRxState);
        // ReloadStateAsync calls this again after this method returns, so the smart-feature states
        // are read twice per reload.
        await ReadSmartFeaturesStatusAsync();
    }

    /// <summary>
    /// Hides the switch-car option unless there is more than one profile and none of the registered
    /// modules is online. In that case the timer shows the option after 5 seconds.
    /// </summary>
    private void SetCarProfileSwitch(IRegisteredProduct? registeredProduct = null, bool xlrOnline = false)
    {
        try
        {
            // With one profile or none there is nothing to switch to, so the option stays hidden
            // and any running countdown stops.
            if (_availableCarProfiles > 1)
            {
                // For TuningXlrRx both modules must be offline. For example, XLR offline but a
                // tuning product present hides the option.
                if ((RegisteredModules == RegisteredModules.Tuning && registeredProduct == null) ||
                    (RegisteredModules == RegisteredModules.Xlr && xlrOnline == false) ||
                    (RegisteredModules == RegisteredModules.Rx && xlrOnline == false) ||
                    (RegisteredModules == RegisteredModules.TuningXlrRx && xlrOnline == false && registeredProduct == null))
                {
                    // Start is called on every qualifying reload. CanSwitchProfiles is not changed
                    // here, so it becomes true only when the timer fires.
                    _showSwitchCarTimer.Start();
                }
                else
                {
                    CanSwitchProfiles = false;
                    _showSwitchCarTimer.Stop();
                }
            }
            else
            {
                CanSwitchProfiles = false;
                _showSwitchCarTimer.Stop();
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Tries to get each registered device object connected. First it looks for an already
    /// connected device for the registered product. If none is found and the device is paired, it
    /// scans and connects. If it is not paired, it prompts the user, scans, sets a PIN from the
    /// serial number and connects. Errors are logged per module.
    /// </summary>
    private async Task TryRepairDevicesAsync()
    {
        if (RegisteredModules == RegisteredModules.TuningXlrRx || RegisteredModules == RegisteredModules.Tuning)
        {
            try
            {
                var registeredTuningDevice = _activeCarProfile.RegisteredTuningProduct;
                if (registeredTuningDevice != null)
                {
                    // With no device object for tuning, the manager first tries to attach one that
                    // is already connected and matches the registered product.
                    if (_activeChipModuleManager.TuningBluetoothDevice == null)
                    {
                        await _activeChipModuleManager.UpdateConnectedTuningDeviceByRegisteredProductAsync(registeredTuningDevice);
                        if (_activeChipModuleManager.TuningBluetoothDevice == null)
                        {
                            // A paired device only needs a scan and a connect. The connect runs
                            // only if the scan returned something.
                            if (_activeChipModuleManager.IsDevicePaired(registeredTuningDevice.BluetoothAddress))
                            {
                                if (await _activeChipModuleManager.StartScanningForTuningDevicesByRegisteredProductAsync(registeredTuningDevice) != null)
                                {
                                    await _activeChipModuleManager.ConnectToTuningDeviceAsync();
                                }
                            }
                            else
                            {
                                // Not paired: the user is told to pair, and the loading dialog is
                                // shown again before the scan starts.
                                await DialogService.DisplayMessage(
                                    AppResources.PairDeviceTitle,
                                    AppResources.PairDeviceTuningMessage,
                                    AppResources.OkMessage);

                                await DialogService.ShowLoadingDialog(false,false);

                                if (await _activeChipModuleManager.StartScanningForTuningDevicesByRegisteredProductAsync(registeredTuningDevice) != null)
                                {
                                    // The PIN derived from the registered serial number goes into
                                    // the shared container before the update and connect calls
                                    // run.
                                    PinContainer.Pin = SerialNumberToPinHelper.SerialNumberToPin(registeredTuningDevice.SerialNumber);
                                    await _activeChipModuleManager.UpdateConnectedTuningDeviceByRegisteredProductAsync(registeredTuningDevice);
                                    await _activeChipModuleManager.ConnectToTuningDeviceAsync();
                                }
                            }
                        }
                    }
                    else
                    {
                        // A device object already exists: it is reconnected only if its resolved
                        // address matches the registered product and it is not currently
                        // connected. A device with a different address is left alone.
                        if (_bluetoothAddressResolveService.GetAddress(_activeChipModuleManager.TuningBluetoothDevice.Device) == registeredTuningDevice.BluetoothAddress &&
                            _activeChipModuleManager.TuningBluetoothDevice.Device.State != DeviceState.Connected)
                        {
                            await _activeChipModuleManager.ConnectToTuningDeviceAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
        }

        if (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx)
        {
            try
            {
                // Rx-only profiles repair the Rx product. XLR and TuningXlrRx profiles repair the
                // XLR product.
                var registeredTuningDevice = RegisteredModules == RegisteredModules.Rx
                    ? _activeCarProfile.RegisteredRxProduct
                    : _activeCarProfile.RegisteredXlrProduct;
                if (registeredTuningDevice != null)
                {
                    if (_activeChipModuleManager.XlrBluetoothDevice == null)
                    {
                        await _activeChipModuleManager.UpdateConnectedXlrDeviceByRegisteredProductAsync(registeredTuningDevice);
                        if (_activeChipModuleManager.XlrBluetoothDevice == null)
                        {
                            if (_activeChipModuleManager.IsDevicePaired(registeredTuningDevice.BluetoothAddress))
                            {
                                if (await _activeChipModuleManager.StartScanningForXlrDevicesByRegisteredProductAsync(registeredTuningDevice) != null)
                                {
                                    await _activeChipModuleManager.ConnectToXlrDeviceAsync();
                                }
                            }
                            else
                            {
                                // Waits 1.5 seconds before the pairing prompt, so a system OBD
                                // error alert can appear first.
                                await Task.Delay(1500); // this delay is added to the system display alert if obd error occur
                                await DialogService.DisplayMessage(
                                    AppResources.PairDeviceTitle,
                                    RegisteredModules == RegisteredModules.Rx
                                        ? AppResources.PairDeviceRxMessage
                                        : AppResources.PairDeviceXlrMessage,
                                    AppResources.OkMessage);

                                await DialogService.ShowLoadingDialog(false,false);

                                if (await _activeChipModuleManager.StartScanningForXlrDevicesByRegisteredProductAsync(registeredTuningDevice) != null)
                                {
                                    // Same PIN step as for tuning, derived from the XLR or Rx
                                    // product's serial number.
                                    PinContainer.Pin = SerialNumberToPinHelper.SerialNumberToPin(registeredTuningDevice.SerialNumber);
                                    await _activeChipModuleManager.UpdateConnectedXlrDeviceByRegisteredProductAsync(registeredTuningDevice);
                                    await _activeChipModuleManager.ConnectToXlrDeviceAsync();
                                }
                            }
                        }
                        await _activeChipModuleManager.ConnectToXlrDeviceAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
        }
    }

    /// <summary>
    /// Reads the current mode from each registered device, normalises it, saves changed mappings as
    /// local presets, and (re)subscribes to device push events. A module skipped by its force-drop
    /// flag, or one whose read failed, keeps a null entry in the result.
    /// </summary>
    private async Task<DrivingModeResult> TryGettingDrivingModesAsync(bool forceDropTuninig = false, bool forceDropXlr = false)
    {
        var result = new DrivingModeResult();
        // forceDropTuninig skips the read entirely. The disconnect handler uses it so that a gone
        // device is not queried.
        if (!forceDropTuninig && (RegisteredModules == RegisteredModules.TuningXlrRx || RegisteredModules == RegisteredModules.Tuning))
        {
            try
            {
                if (_activeCarProfile.RegisteredTuningProduct != null)
                {
                    DriveModeWithMapping tuningDriveModeWithMapping = null;
                    try
                    {
                        using var cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokenSource.CancelAfter(6000);
                        // Tuning read gets up to 6 seconds. A null device or a timeout lands in
                        // the inner catch and leaves the mapping null.
                        tuningDriveModeWithMapping = await _activeChipModuleManager.TuningBluetoothDevice?.GetDriveModeAsync(false, cancellationTokenSource.Token);
                        tuningDriveModeWithMapping = DrivingModeHelper.AdjustTuningDrivingMode(tuningDriveModeWithMapping, _activeCarProfile, _logger);
                        await SyncWithLocalMappingPresets(ModuleTypes.Tuning, tuningDriveModeWithMapping);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError($"GetDriveModeAsync tuning failed with {ex}");
                        //let the mappings be null. The is set according to the logic.
                    }

                    // Only a successful read fills the result. A null here means
                    // SetupDrivingModeState treats tuning as reporting no mode.
                    if (tuningDriveModeWithMapping != null)
                    {
                        result.TuningDriveModeWithMapping = tuningDriveModeWithMapping;
                    }

                    if (_activeChipModuleManager.TuningBluetoothDevice != null)
                    {
                        // Removing before adding keeps exactly one subscription even though this
                        // runs on every reload.
                        _activeChipModuleManager.TuningBluetoothDevice.MappingChanged -= TuningMappingChanged;
                        _activeChipModuleManager.TuningBluetoothDevice.MappingChanged += TuningMappingChanged;
                    }
                    tuningDriveModeWithMapping = null;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
        }
        if (!forceDropXlr && (RegisteredModules == RegisteredModules.TuningXlrRx ||
            RegisteredModules == RegisteredModules.Xlr ||
            RegisteredModules == RegisteredModules.Rx))
        {
            try
            {
                // Only reads when the product matching the module set (Rx for Rx-only, otherwise
                // XLR) is registered in the profile.
                if ((RegisteredModules == RegisteredModules.Rx ? _activeCarProfile.RegisteredRxProduct : _activeCarProfile.RegisteredXlrProduct) != null)
                {
                    DriveModeWithMapping tuningDriveModeWithMapping = null;
                    try
                    {
                        using var cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokenSource.CancelAfter(3000);
                        // XLR read gets 3 seconds, and the profile's Rx flag is passed on to the
                        // device call.
                        tuningDriveModeWithMapping = await _activeChipModuleManager.XlrBluetoothDevice?.GetDriveModeAsync(_activeCarProfile.HasRx, cancellationTokenSource.Token);
                        tuningDriveModeWithMapping = DrivingModeHelper.AdjustXlrRxDrivingMode(tuningDriveModeWithMapping, _activeCarProfile, _logger);
                        await SyncWithLocalMappingPresets(ModuleTypes.Xlr, tuningDriveModeWithMapping);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError($"GetDriveModeAsync xlr failed with {ex}");
                        //let the mappings be null. The is set according to the logic.
                    }

                    if (tuningDriveModeWithMapping != null)
                    {
                        result.XlrDriveModeWithMapping = tuningDriveModeWithMapping;
                    }

                    if (_activeChipModuleManager.XlrBluetoothDevice != null)
                    {
                        // All four XLR push events use remove-then-add, so repeated reloads never
                        // stack handlers.
                        _activeChipModuleManager.XlrBluetoothDevice.MappingChanged -= XlrMappingChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.MappingChanged += XlrMappingChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.ValetStatusChanged -= ValetStatusChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.ValetStatusChanged += ValetStatusChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.LimiterStatusChanged -= LimiterStatusChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.LimiterStatusChanged += LimiterStatusChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.AntiTheftStatusChanged -= AntiTheftStatusChanged;
                        _activeChipModuleManager.XlrBluetoothDevice.AntiTheftStatusChanged += AntiTheftStatusChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }
        }
        return result;
    }

    /// <summary>
    /// Writes a device-reported mapping back into the profile's Eco, Sport or Race preset when it
    /// differs, then saves and reloads the profile. For example, if the device reports Sport with
    /// mapping 3 while the stored SportMapping is 2, SportMapping becomes 3 and the profile is
    /// saved.
    /// </summary>
    private async Task SyncWithLocalMappingPresets(ModuleTypes moduleType, DriveModeWithMapping driveModeWithMapping)
    {
        // Nothing to compare without both a mapping and a loaded profile.
        if (driveModeWithMapping == null || _activeCarProfile == null)
        {
            return;
        }
        if (moduleType == ModuleTypes.Tuning && _activeCarProfile.HasTuning)
        {
            // OBD and None are not presets, so they are never stored.
            if (driveModeWithMapping.DriveMode == DriveMode.OBD || driveModeWithMapping.DriveMode == DriveMode.None)
            {
                return;
            }
            // Each equality check ends early, so a matching preset causes no repository write.
            if (driveModeWithMapping.DriveMode == DriveMode.Eco && _activeCarProfile.RegisteredTuningProduct.EcoMapping == driveModeWithMapping.Mapping)
            {
                return;
            }
            if (driveModeWithMapping.DriveMode == DriveMode.Sport && _activeCarProfile.RegisteredTuningProduct.SportMapping == driveModeWithMapping.Mapping)
            {
                return;
            }
            if (driveModeWithMapping.DriveMode == DriveMode.Race && _activeCarProfile.RegisteredTuningProduct.RaceMapping == driveModeWithMapping.Mapping)
            {
                return;
            }
            // If Mapping has no value, no preset is changed, but the profile is still saved and
            // reloaded below.
            if (driveModeWithMapping.DriveMode == DriveMode.Eco && driveModeWithMapping.Mapping.HasValue)
            {
                _activeCarProfile.RegisteredTuningProduct.EcoMapping = driveModeWithMapping.Mapping.Value;
            }
            else if (driveModeWithMapping.DriveMode == DriveMode.Sport && driveModeWithMapping.Mapping.HasValue)
            {
                _activeCarProfile.RegisteredTuningProduct.SportMapping = driveModeWithMapping.Mapping.Value;
            }
            else if (driveModeWithMapping.DriveMode == DriveMode.Race && driveModeWithMapping.Mapping.HasValue)
            {
                _activeCarProfile.RegisteredTuningProduct.RaceMapping = driveModeWithMapping.Mapping.Value;
            }

            // Reloading replaces _activeCarProfile with a fresh instance from the repository.
            await CarProfilesRepository.UpdateCarProfileAsync(_activeCarProfile);
            await LoadActiveCarProfile();
        }
        else if (moduleType == ModuleTypes.Xlr)
        {
            // The Xlr module type covers both kinds: the Rx product if the profile has Rx,
            // otherwise the XLR product. With neither registered, nothing is saved.
            var currentModuleProduct = _activeCarProfile.HasRx ? _activeCarProfile.RegisteredRxProduct : _activeCarProfile.RegisteredXlrProduct;
            if (currentModuleProduct != null)
            {
                if (driveModeWithMapping.DriveMode == DriveMode.OBD || driveModeWithMapping.DriveMode == DriveMode.None)
                {
                    return;
                }
                if (driveModeWithMapping.DriveMode == DriveMode.Eco && currentModuleProduct.EcoMapping == driveModeWithMapping.Mapping)
                {
                    return;
                }
                if (driveModeWithMapping.DriveMode == DriveMode.Sport && currentModuleProduct.SportMapping == driveModeWithMapping.Mapping)
                {
                    return;
                }
                if (driveModeWithMapping.DriveMode == DriveMode.Race && currentModuleProduct.RaceMapping == driveModeWithMapping.Mapping)
                {
                    return;
                }
                if (driveModeWithMapping.DriveMode == DriveMode.Eco && driveModeWithMapping.Mapping.HasValue)
                {
                    currentModuleProduct.EcoMapping = driveModeWithMapping.Mapping.Value;
                }
                else if (driveModeWithMapping.DriveMode == DriveMode.Sport && driveModeWithMapping.Mapping.HasValue)
                {
                    currentModuleProduct.SportMapping = driveModeWithMapping.Mapping.Value;
                }
                else if (driveModeWithMapping.DriveMode == DriveMode.Race && driveModeWithMapping.Mapping.HasValue)
                {
                    currentModuleProduct.RaceMapping = driveModeWithMapping.Mapping.Value;
                }
                // Same save-and-reload as the tuning branch. Callers holding the old profile
                // object keep stale data.
                await CarProfilesRepository.UpdateCarProfileAsync(_activeCarProfile);
                await LoadActiveCarProfile();
            }
        }
    }

    /// <summary>
    /// Warmup timer type and two numbers from the tuning device, with a 5-second limit. Returns
    /// null when there is no tuning device, when either number is missing, or on any error. Callers
    /// treat null as "no warmup running".
    /// </summary>
    protected virtual async Task<Tuple<WarmupTimerType, int, int>?> GetWarmupTimerInfoAsync()
    {
        try
        {
            using var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(5000);

            if (_activeChipModuleManager.TuningBluetoothDevice is null)
            {
                return null;
            }

            var warmupTimerType = await _activeChipModuleManager.TuningBluetoothDevice.GetWarmupTimerTypeAsync(false, cancellationTokenSource.Token);

            // Both nullable values must be present. A partial reply counts as no warmup.
            if (warmupTimerType is not null && warmupTimerType.Item2.HasValue && warmupTimerType.Item3.HasValue)
            {
                return new Tuple<WarmupTimerType, int, int>(warmupTimerType.Item1, warmupTimerType.Item2.Value, warmupTimerType.Item3.Value);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError($"GetDriveModeAsync xlr failed with {ex}");
        }

        return null;
    }

    /// <summary>
    /// When the warmup view is visible it takes over the page: deactivated mode is cleared and the
    /// drive-mode state is not recomputed.
    /// </summary>
    private void SetUpOverlays(DrivingModeResult? drivingModeStatus, bool offDeviceRequested = false)
    {
        if (WarmupTimerViewModel.IsVisible)//warmup timer has priority
        {
            IsDeactivatedMode = false;
            return;
        }
        SetupDrivingModeState(drivingModeStatus, offDeviceRequested);
    }

    /// <summary>
    /// Full refresh: optional repair, read device modes, set page state, overlays, OBD error count,
    /// then smart-feature states. Calls that arrive while one is running return at once, and
    /// _isloading is cleared at the end.
    /// </summary>
    private async Task ReloadStateAsync(bool forceDropTuninig = false, bool forceDropXlr = false, bool repairDevice = true)
    {
        if (_isloading)
        {
            return;
        }
        _isloading = true;
        try
        {
            // OnNavigatedTo passes false because it has just repaired the devices itself.
            // Event-driven reloads repair by default.
            if (repairDevice)
            {
                await TryRepairDevicesAsync();
            }
            // The force-drop flags only reach this read. Repair above still runs for both modules.
            var drivingModeStatus = await TryGettingDrivingModesAsync(forceDropTuninig, forceDropXlr);
            await TrySetPageStateAsync(drivingModeStatus);
            SetUpOverlays(drivingModeStatus);
            // The error count is taken straight from the monitor service after each reload,
            // replacing any event-fed value.
            NumberOfObdErrors = _peripheralsStatusMonitorService.NoOfErrors;
        }
        catch (Exception ex)
        {
            _logger?.LogError("ReloadStateAsync failed with " + ex.Message);
            // On failure the warmup view is unloaded and deactivated mode cleared, so the page
            // does not stay locked behind either overlay.
            await WarmupTimerViewModel.UnloadAsync();
            IsDeactivatedMode = false;
        }
        try
        {
            // Runs even when the main reload failed, and processing is stopped in the finally
            // either way.
            await ReadSmartFeaturesStatusAsync();
        }
        catch (Exception ex)
        {
            _logger?.LogError("ReadSmartFeaturesStatusAsync failed with " + ex.Message);
        }
        finally
        {
            await StopProcessingAsync();
        }
        // Cleared only after processing has stopped. A new reload can start from this point.
        _isloading = false;
    }

    /// <summary>
    /// Settable so the warmup service and manager it holds can be replaced on a demo-mode switch.
    /// Its IsVisible is read by SetUpOverlays.
    /// </summary>
    public IWarmupTimerViewModel WarmupTimerViewModel { get; set; }

    /// <summary>
    /// True while the devices report OBD, meaning the tuning is off. The setter refreshes
    /// CanExecute on the four commands gated by CanNotExecuteWhenInDisabledMode.
    /// </summary>
    public bool IsDeactivatedMode
    {
        get => _isDeactivatedMode;
        set
        {
            // The commands are notified on every assignment, even when the value does not change.
            SetProperty(ref _isDeactivatedMode, value);
            LimiterSwitchCommand.NotifyCanExecuteChanged();
            AntiTheftCommand.NotifyCanExecuteChanged();
            ValetCommand.NotifyCanExecuteChanged();
            GoToFineTuningCommand.NotifyCanExecuteChanged();
            // Entering deactivated mode hides the warmup view. Leaving it does not show the warmup
            // view again.
            if (value)
            {
                WarmupTimerViewModel.IsVisible = false;
            }
        }
    }
    private DriveMode _currentDriveMode;
    /// <summary>
    /// Setting OBD does not store OBD. It keeps the previous mode visible and turns on deactivated
    /// mode. Any other value, including None, is stored, remembered in _lastSelectedMode, and
    /// clears deactivated mode.
    /// </summary>
    public DriveMode CurrentDriveMode
    {
        get => _currentDriveMode;
        set
        {
            _logger?.LogError($"Drive mode changed to {value}");
            // For example, after Race and then OBD, CurrentDriveMode still reads Race,
            // IsDeactivatedMode is true, and LastSelectedMode is Race, so SwitchOn restores Race.
            if (value != DriveMode.OBD)
            {
                _logger?.LogError($"Drive mode changed to active...");
                _lastSelectedMode = value;
                SetProperty(ref _currentDriveMode, value);
                IsDeactivatedMode = false;
                _logger?.LogError($"deactivate is off...");
            }
            else
            {
                _logger?.LogError($"Drive mode changed to deactivated...., last selection set to {_lastSelectedMode}");
                // Copies the remembered mode to the public property that TuningOnSync reads when
                // switching back on.
                LastSelectedMode = _lastSelectedMode;
                IsDeactivatedMode = true;
            }
        }
    }

    /// <summary>
    /// Clears the profile, so delayed connect handlers see no profile and skip their reloads. OBD
    /// monitoring stops until the page is shown again.
    /// </summary>
    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
        _activeCarProfile = null;
        _peripheralsStatusMonitorService.OnObdDongleCommunicationStatusChanged -= OnObdPeripheralConnectionChanged;
        _peripheralsStatusMonitorService.StopMonitoring();
    }

    /// <summary>
    /// Replaces _activeCarProfile with the repository's active profile. The profile must exist,
    /// because RegisteredTuningProduct is read without a null check.
    /// </summary>
    private async Task LoadActiveCarProfile()
    {
        var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync();
        _activeCarProfile = carProfile;
        // An empty or missing tuning serial number leaves the previous SerialNumberTuning in
        // place.
        if (_activeCarProfile.RegisteredTuningProduct != null && !string.IsNullOrEmpty(_activeCarProfile.RegisteredTuningProduct.SerialNumber))
        {
            SerialNumberTuning = _activeCarProfile.RegisteredTuningProduct.SerialNumber;
        }
    }

    /// <summary>
    /// Page entry sequence inside ProcessingHandler. The order matters: the profile must be loaded
    /// before RegisteredModules is derived, and both must be in place before repair, smart-feature
    /// checks and the reload, which all branch on them.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        await ProcessingHandler(async () =>
        {

            // Subscribed on each arrival and removed in OnNavigatedFrom, so each visit adds
            // exactly one handler.
            _peripheralsStatusMonitorService.OnObdDongleCommunicationStatusChanged += OnObdPeripheralConnectionChanged;

            await LoadActiveCarProfile();

            ObdErrorNotificationServiceHelper.UpdateObdErrorNotificationService(
                _activeCarProfile,
                _serialNumberValidatorService,
                _peripheralsStatusMonitorService);

            // Feeds SetCarProfileSwitch, which offers switching only when this count is above 1.
            _availableCarProfiles = (await CarProfilesRepository.GetAllProfilesAsync(false, true)).Count;
            
            // Set before any device work, because every later step branches on it.
            RegisteredModules = CarProfileHelpers.GetRegisteredModulesTypes(_activeCarProfile);

            // No device work starts until Bluetooth is available.
            await _systemBluetoothService.WaitForBluetoothAsync();

            await _activeChipModuleManager.InitAsync();

            // Repair runs here so that the reload below can skip it.
            await TryRepairDevicesAsync();
            
            //NOTE: delay required as BLE needs some time to discover services on tuningBluetoothDevice
            await Task.Delay(500);
            
            await CheckSmartFeaturesAvailabilityAsync();

            // No force-drop and no repair, because repair has just run.
            await ReloadStateAsync(false, false, false);

            return true;
        }, AppResources.ErrorSettingDriveMode);
    }

    /// <summary>
    /// For tuning-bearing profiles, sends the number of ignored OBD codes in the settings to the
    /// tuning device (an absent list counts as 0). Returns true for profiles without tuning and
    /// false on error or timeout.
    /// </summary>
    private async Task<bool> SendNoOfObdErrorsAsync()
    {
        try
        {
            if (RegisteredModules != RegisteredModules.TuningXlrRx && RegisteredModules != RegisteredModules.Tuning)
            {
                return true;
            }

            using var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(2000);
            // The settings read and the device send share one 2-second token. If the read takes
            // the whole budget, the check below throws before sending.
            var xLen = (await _torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync(cancellationTokenSource.Token))?.Count ?? 0;
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            // A missing tuning device ends in the catch, so the method returns false.
            return await _activeChipModuleManager.TuningBluetoothDevice?.SetIgnoredErrorsNumberAsync(xLen, cancellationTokenSource.Token);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
        return false;
    }

    /// <summary>
    /// Decides whether the anti-theft, limiter and valet controls are offered. All three start as
    /// false, so any failed check or error leaves every one of them off.
    /// </summary>
    private async Task  CheckSmartFeaturesAvailabilityAsync()
    {
        try
        {
            AntiTheftEnabled = LimiterEnabled = ValetEnabled = false;

            var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync();
            // The generation comes from the Rx serial number if the profile has Rx, else from the
            // XLR serial number. Only Generation3 goes on.
            var moduleGeneration = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(carProfile.HasRx
                    ? carProfile.RegisteredRxProduct.SerialNumber
                    : carProfile.HasXlr
                        ? carProfile.RegisteredXlrProduct.SerialNumber
                        : string.Empty);

            if (moduleGeneration != ModuleGenerationVersion.Generation3)
            {
                return;
            }
            // The conditional picks the Rx product when present. Otherwise the profile must have
            // XLR and that product must satisfy the check. This pattern repeats for controller and
            // smart-feature flags.
            if (carProfile.HasRx ? !carProfile.RegisteredRxProduct.CalibrationExecuted : !carProfile.HasXlr || !carProfile.RegisteredXlrProduct.CalibrationExecuted)
            {
                return;
            }
            if (carProfile.HasRx ? !carProfile.RegisteredRxProduct.HasController : !carProfile.HasXlr || !carProfile.RegisteredXlrProduct.HasController)
            {
                return;
            }
            if (carProfile.HasRx ? !carProfile.RegisteredRxProduct.SmartFeatureEnabled : !carProfile.HasXlr || !carProfile.RegisteredXlrProduct.SmartFeatureEnabled)
            {
                return;
            }

            // The user's stored activation settings decide each feature. A missing setting counts
            // as off.
            AntiTheftEnabled = await _torlaNorSettingsFacade.GetAntiTheftActivatedSettingAsync() ?? false;
            LimiterEnabled = await _torlaNorSettingsFacade.GetLimiterActivatedSettingAsync() ?? false;
            ValetEnabled = await _torlaNorSettingsFacade.GetValetActivatedSettingAsync() ?? false;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }

    /// <summary>
    /// Reads each enabled feature's current state from the XLR device, 3 seconds per read, each in
    /// its own try block so one failure does not skip the others.
    /// </summary>
    private async Task ReadSmartFeaturesStatusAsync()
    {
        try
        {
            if (AntiTheftEnabled)
            {
                using var cts = new CancellationTokenSource();
                cts.CancelAfter(3000);
                AntiTheftOn = await _activeChipModuleManager.XlrBluetoothDevice.IsAntiTheftEnabledAsync(cts.Token);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        try
        {
            // If both limiter and valet are enabled, valet is switched off here, so the limiter
            // wins and the valet block below is skipped.
            if (LimiterEnabled)// limiter and valet are mutually exclusive, only one could be switched on at the time
            {
                if (ValetEnabled)
                {
                    // Always becomes false here, since the check above just found it true.
                    ValetEnabled = !ValetEnabled;
                }
                using var cts = new CancellationTokenSource();
                cts.CancelAfter(3000);
                LimiterOn = await _activeChipModuleManager.XlrBluetoothDevice.IsLimiterEnabledAsync(cts.Token) ?? false;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }

        try
        {
            // Reached only when valet is enabled and limiter is not, after the limiter block
            // above. So the LimiterEnabled check inside does not find it true on this path.
            if (ValetEnabled)// limiter and valet are mutually exclusive, only one could be switched on at the time
            {
                if (LimiterEnabled)
                {
                    LimiterEnabled = !LimiterEnabled;
                }
                using var cts = new CancellationTokenSource();
                cts.CancelAfter(3000);
                ValetOn = await _activeChipModuleManager.XlrBluetoothDevice.IsValetEnabledAsync(cts.Token);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error reporting");
        }
    }
}

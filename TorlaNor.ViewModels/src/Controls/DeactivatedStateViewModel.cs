/*
 * Turns the chip modules back on from a deactivated state. The bound SwitchOnCommand sends each
 * registered module the preset for the last selected drive mode, then raises OnSwitchOn.
 * ActiveCarProfile must be set before the command runs, because its setter also derives
 * RegisteredModules, which decides whether the tuning device, the Xlr/Rx device or both are
 * addressed. The three toggle properties only raise change notifications for binding.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Helpers;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;

namespace TorlaNor.ViewModels.Controls;

public class DeactivatedStateViewModel : ObservableObject, IActivatedAware
{
    /// <summary>
    /// Raised after both switch-on attempts have finished, whether or not either device call was
    /// skipped or threw.
    /// </summary>
    public event Action OnSwitchOn;
    public ICommand OpenMenuCommand { get; set; }
    public IAsyncRelayCommand SwitchOnCommand { get; set; }
    /// <summary>
    /// Off is never sent as is; TuningOnSync maps it to neutral before looking up any preset.
    /// </summary>
    public DriveMode LastSelectedMode { get; set; }
    private RegisteredModules RegisteredModules { get; set; }

    private readonly IChipModuleManager _chipModuleManager;
    private ICarProfile _activeCarProfile;

    public ICarProfile ActiveCarProfile
    {
        private get => _activeCarProfile;
        set
        {
            _activeCarProfile = value;
            // Recomputed on every assignment, so switch-on always uses the module selection
            // derived from the latest profile.
            RegisteredModules = CarProfileHelpers.GetRegisteredModulesTypes(value);
        }
    }

    private bool _antiTheftEnabled;
    public bool AntiTheftEnabled
    {
        get => _antiTheftEnabled;
        set => SetProperty(ref _antiTheftEnabled, value);
    }

    private bool _limiterEnabled;
    public bool LimiterEnabled
    {
        get => _limiterEnabled;
        set => SetProperty(ref _limiterEnabled, value);
    }

    private bool _valetEnabled;
    public bool ValetEnabled
    {
        get => _valetEnabled;
        set => SetProperty(ref _valetEnabled, value);
    }

    public DeactivatedStateViewModel(IChipModuleManager chipModuleManager)
    {
        _chipModuleManager = chipModuleManager;
        
        SwitchOnCommand = new AsyncRelayCommand(async () =>
        {
            await TuningOnSync();
        });
    }

    /// <summary>
    /// Switches the registered Tuning and Xlr/Rx modules back on with the last selected drive mode.
    /// </summary>
    private async Task TuningOnSync()
    {
        #region Switch on tuning
        // Each module has its own try, so a failed tuning write still lets the Xlr/Rx write below
        // run.
        try
        {
            // The tuning preset goes out only for Tuning or Both; Xlr-only and Rx-only profiles
            // skip this block.
            if (RegisteredModules == RegisteredModules.Tuning || RegisteredModules == RegisteredModules.Both)
            {
                var tunigModeValue = DrivingModeHelper.GetTuningPresetValueFromDrivingMode(LastSelectedMode == DriveMode.Off
                    ? DriveMode.neutral
                    : LastSelectedMode, ActiveCarProfile, null);

                // A missing device or no preset for the mode skips the call without any message.
                if (_chipModuleManager.TuningBluetoothDevice is not null && tunigModeValue is not null)
                {
                    await _chipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(
                        tunigModeValue,
                        false);
                }
            }
        }
        catch
        {
            // ignored
        }
        #endregion

        #region Switch on xlr
        try
        {
            if (RegisteredModules == RegisteredModules.Both || RegisteredModules == RegisteredModules.Xlr || RegisteredModules == RegisteredModules.Rx)
            {
                // Rx uses Rx presets, while Both and Xlr use Xlr presets, and all of them go to
                // the Xlr device. For example, Both with LastSelectedMode Off sends the neutral
                // tuning preset above and the neutral Xlr preset here.
                var xlrModeValue = RegisteredModules == RegisteredModules.Rx
                    ? DrivingModeHelper.GetRxPresetValueFromDrivingMode(LastSelectedMode == DriveMode.Off
                        ? DriveMode.neutral
                        : LastSelectedMode, ActiveCarProfile, null)
                    : DrivingModeHelper.GetXlrPresetValueFromDrivingMode(LastSelectedMode == DriveMode.Off
                        ? DriveMode.neutral
                        : LastSelectedMode, ActiveCarProfile, null);
                if (_chipModuleManager.XlrBluetoothDevice is not null && xlrModeValue is not null)
                {
                    await _chipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(
                        xlrModeValue,
                        false);
                }
            }
        }
        catch
        {
            // ignore
        }
        #endregion

        // Fires even when both writes were skipped or threw, so listeners cannot tell success from
        // failure through this event.
        OnSwitchOn?.Invoke();
    }

    public void OnActivated()
    {
    }

    public void OnDeactivated()
    {
    }
}

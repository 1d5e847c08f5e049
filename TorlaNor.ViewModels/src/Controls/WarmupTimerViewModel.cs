/*
 * Shows the warm-up timer countdown and lets the user skip it. On activation the countdown is read
 * once from the tuning device. From then on, the warm-up timer service's update event keeps it
 * current while its polling runs, between OnActivated and OnDeactivated. LoadAsync and UnloadAsync
 * wrap those two calls and also switch visibility. Every countdown value at or below zero raises
 * OnWarmupTimerEnd.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.Types;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;

namespace TorlaNor.ViewModels.Controls;

public class WarmupTimerViewModel : ObservableObject, IActivatedAware, IWarmupTimerViewModel
{
    private IWarmupTimerService _warmupTimerService;
    private IChipModuleManager _chipModuleManager;

    public IWarmupTimerService WarmupTimerService { get => _warmupTimerService; set => _warmupTimerService = value; }
    public IChipModuleManager ChipModuleManager { get => _chipModuleManager; set => _chipModuleManager = value; }

    public event Action OnWarmupTimerEnd;
    public ICommand CancelWarmupTimerCommand { get; set; }
    public IAsyncRelayCommand OpenMenuCommand { get; set; }
    public IAsyncRelayCommand InfoCommand { get; set; }

    private bool _isVisible;
    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    private int _warmUpTimerCountdown;
    public int WarmUpTimerCountdown
    {
        get => _warmUpTimerCountdown;
        set
        {
            // Checked before SetProperty and without comparing to the old value, so each zero or
            // negative write raises the end event again; for example, two polls that both report 0
            // raise it twice.
            if(value <= 0)
            {
                OnWarmupTimerEnd?.Invoke();
            }

            SetProperty(ref _warmUpTimerCountdown, value);
        }
    }

    public WarmupTimerViewModel(IWarmupTimerService warmupTimerService, IChipModuleManager chipModuleManager)
    {
        _warmupTimerService = warmupTimerService;
        _chipModuleManager = chipModuleManager;

        CancelWarmupTimerCommand = new AsyncRelayCommand(async () =>
        {
            try
            {
                // A false result leaves the countdown as it was. Only a confirmed cancel sets it
                // to 0, which raises the end event through the setter.
                bool success = await _chipModuleManager.TuningBluetoothDevice.CancelWarmUpTimerAsync();
                if (success)
                {
                    WarmUpTimerCountdown = 0;
                    Analytics.TrackEvent(TrackEventNames.SkipWarmUptimer);
                }
            }
            catch
            {
                // ignore
            }
        });

        _warmupTimerService.OnWarmUpTimerValueUpdated += (sender, callbackArgs) =>
        {
            // Updates that carry no value are dropped, so the last countdown stays on screen.
            if (callbackArgs.WarmupTimerValue != null)
            {
                WarmUpTimerCountdown = callbackArgs.WarmupTimerValue.Value;
            }
        };
    }

    private void StartPullingWarmupTimerData()
    {
        // Stops any earlier polling before starting again, so repeated activations restart it;
        // neither returned task is awaited.
        _warmupTimerService.StopAsync();
        _warmupTimerService.StartAsync();
    }

    public async void OnActivated()
    {
        try
        {
            // A null reply counts as 0, and 0 leaves the current countdown untouched.
            int warmupTimer = await _chipModuleManager.TuningBluetoothDevice.GetWarmUpTimerCountdownAsync() ?? 0;

            if (warmupTimer != 0)
            {
                WarmUpTimerCountdown = warmupTimer;
            }
        }
        catch (Exception)
        {
            // ignored; polling still supplies the countdown
        }

        try
        {
            StartPullingWarmupTimerData();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    public void OnDeactivated()
    {
        // Null-conditional, so deactivation without a service does nothing; the stop task is not
        // awaited.
        _warmupTimerService?.StopAsync();
    }

    /// <summary>
    /// The host's way in: shows the timer and starts it like an activation does.
    /// </summary>
    public Task LoadAsync(Tuple<WarmupTimerType, int, int> initialData)
    {
        IsVisible = true;
        OnActivated();
        return Task.CompletedTask;
    }

    public Task UnloadAsync()
    {
        IsVisible = false;
        OnDeactivated();
        return Task.CompletedTask;
    }
}

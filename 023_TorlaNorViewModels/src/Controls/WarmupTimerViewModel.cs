using System;
using System.Windows.Input;
using Prism.Mvvm;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using Xamarin.CommunityToolkit.ObjectModel;
using Microsoft.AppCenter.Analytics;

namespace TorlaNor.ViewModels.Controls;

/// <summary>
/// Shows the engine warm-up countdown from the tuning module and lets the user skip it.
/// </summary>
public class WarmupTimerViewModel : BindableBase, IActivatedAware, IWarmupTimerViewModel
{
    private readonly IWarmupTimerService _warmupTimerService;
    private readonly IChipModuleManager _chipModuleManager;

    public event Action OnWarmupTimerEnd;
    public ICommand CancelWarmupTimerCommand { get; set; }
    public ICommand OpenMenuCommand { get; set; }
    public ICommand InfoCommand { get; set; }

    private int _warmUpTimerCountdown;
    public int WarmUpTimerCountdown
    {
        get => _warmUpTimerCountdown;
        set
        {
            // Zero or below ends the timer, and every such value raises the end event again, even
            // when it is already zero.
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

        CancelWarmupTimerCommand = new AsyncCommand(async () =>
        {
            try
            {
                bool success = await _chipModuleManager.TuningBluetoothDevice.CancelWarmUpTimerAsync();
                if (success)
                {
                    // Setting zero after a cancel ends the timer through the same end event that
                    // raises OnWarmupTimerEnd.
                    WarmUpTimerCountdown = 0;
                    Analytics.TrackEvent(TrackEventNames.SkipWarmUptimer);
                }
            }
            catch
            {
                // ignore
            }
        });

        // Updates without a countdown value are ignored and leave the last shown value.
        _warmupTimerService.OnWarmUpTimerValueUpdated += (sender, callbackArgs) =>
        {
            if (callbackArgs.WarmupTimerCountDown != null)
            {
                WarmUpTimerCountdown = callbackArgs.WarmupTimerCountDown.Value;
            }
        };
    }

    private void StartPullingWarmupTimerData()
    {
        // Stopping first avoids leaving a running poll behind when the view is activated again.
        _warmupTimerService.Stop();
        _warmupTimerService.Start();
    }

    public async void OnActivated()
    {
        try
        {
            int warmupTimer = await _chipModuleManager.TuningBluetoothDevice.GetWarmUpTimerCountdownAsync();

            // A zero read at activation does not end the timer; polling decides instead.
            if (warmupTimer != 0)
            {
                WarmUpTimerCountdown = warmupTimer;
            }

            StartPullingWarmupTimerData();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    public void OnDeactivated()
    {
        _warmupTimerService?.Stop();
    }
}

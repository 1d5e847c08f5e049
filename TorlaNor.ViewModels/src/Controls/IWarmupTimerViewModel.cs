/*
 * Contract for a warmup timer control's view model: settable timer service and chip module
 * manager, async menu and info commands, a visibility flag, an end event, and async load and
 * unload steps.
 */
using System.Collections.Immutable;
using System.Timers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.Types;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Localization;

namespace TorlaNor.ViewModels.Controls;

public interface IWarmupTimerViewModel
{
    IWarmupTimerService WarmupTimerService { get; set; }

    IChipModuleManager ChipModuleManager { get; set; }

    /// <summary>
    /// A plain Action, so subscribers receive no data about the ended timer.
    /// </summary>
    event Action OnWarmupTimerEnd;

    IAsyncRelayCommand OpenMenuCommand { get; }

    IAsyncRelayCommand InfoCommand { get; }

    Task UnloadAsync();

    Task LoadAsync(Tuple<WarmupTimerType, int, int> initialData);

    bool IsVisible { get; set; }
}

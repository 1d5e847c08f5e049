/*
 * Registers a controller with the active car profile when the user asks, and moves on to the
 * driving page either on success or when the user declines. A registration attempt runs with a 5
 * 000 ms timeout, and any failure, including a missing active profile or a timeout, counts as
 * false. Failed attempts are counted in _retryCounter, which picks the message shown and is reset
 * on each arrival at the page.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.ViewModels.Shared;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels;

public partial class ConnectControllerToXlrPageViewModel : BaseViewModel, INavigationAware
{
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly ILogger _logger;
    /// <summary>
    /// Number of failed attempts since the page was last navigated to.
    /// </summary>
    private int _retryCounter;

    public ConnectControllerToXlrPageViewModel(
        IChipModuleManager chipModuleManager,
        ICarProfilesRepository carProfilesRepository,
        ILogger logger,
        IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _chipModuleManager = chipModuleManager;
        _carProfilesRepository = carProfilesRepository;
        _logger = logger;
    }

    /// <summary>
    /// Example: the first failure makes the counter 1 and shows the repeat text; the second makes
    /// it 2 and shows the final failure text, as does every later one.
    /// </summary>
    private async Task HandleRetry()
    {
        _retryCounter += 1;
        if (_retryCounter >= 2)
        {
            await DialogService.DisplayMessage(
                LocalizationResources.AppResources.Warning,
                LocalizationResources.AppResources.ConnectToControllerFailedText,
                LocalizationResources.AppResources.OkMessage,
                true);
        }
        else
        {
            await DialogService.DisplayMessage(
                LocalizationResources.AppResources.Warning,
                LocalizationResources.AppResources.ConnectToControllerFailedTextRepeatText,
                LocalizationResources.AppResources.OkMessage,
                true);
        }
    }

    private async Task<bool> ExecuteCommandRegistrationAsync()
    {
        try
        {
            // If no profile is active, reading carProfile.Id below throws and the catch returns
            // false.
            var carProfile = await _carProfilesRepository.GetActiveCarProfileAsync(loadProducts: true);

            using var cancellationTokenSource = new CancellationTokenSource();
            // The timeout bounds the whole registration call, whose token is passed through to the
            // helper.
            cancellationTokenSource.CancelAfter(5000);

            var result = await PeripheralsRegistrationHelpers.ExecuteControllerRegistrationAsync(
                _chipModuleManager,
                _carProfilesRepository,
                carProfile.Id,
                _logger,
                cancellationTokenSource.Token);

            return result;
        }
        catch
        {
            return false;
        }
    }

    #region INavigationAware

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    public void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        // Each visit starts counting again, so the first failure after returning shows the repeat
        // text again.
        _retryCounter = 0;
    }

    #endregion

    #region Commands

    [RelayCommand]
    private async Task ConnectToController()
    {
        // Only a successful registration leads to the driving page; otherwise the user stays here
        // and may try again.
        if (await ExecuteCommandRegistrationAsync())
        {
            await NavigationHelpers.NavigateToDrivingPageAsync(_carProfilesRepository, NavigationService);
        }
        else
        {
            await HandleRetry();
        }
    }

    [RelayCommand]
    private async Task DontConnectToController()
    {
        // Skipping registration leads to the same driving page without touching the controller.
        await NavigationHelpers.NavigateToDrivingPageAsync(_carProfilesRepository, NavigationService);
    }



    #endregion
} 

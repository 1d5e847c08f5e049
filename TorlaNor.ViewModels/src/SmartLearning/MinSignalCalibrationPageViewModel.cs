/*
 * Drives the minimum-signal learning step of smart calibration. The generated
 * CalibrateMinimumCommand asks the XLR device to start minimum learning with a three-second
 * timeout. Success opens the calibrated modal, while a false result or any exception goes through
 * HandleRetry. The first failure since the page was shown asks the user to repeat, and the second
 * shows a failure message and returns to the controller-connection flow. OnNavigatedTo resets that
 * count.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels.SmartLearning;

public partial class MinSignalCalibrationPageViewModel : BaseViewModel, INavigationAware
{
    /// <summary>
    /// Failures since the page was last navigated to: 1 means repeat, and 2 or more leaves the
    /// page.
    /// </summary>
    private int _retryCounter;

    private readonly IStyleManager _styleManager;
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly ILogger _logger;

    public MinSignalCalibrationPageViewModel(IStyleManager styleManager
        , IChipModuleManager chipModuleManager
        , ICarProfilesRepository carProfilesRepository
        , ILogger logger
        , IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _styleManager = styleManager;
        _chipModuleManager = chipModuleManager;
        _carProfilesRepository = carProfilesRepository;
        _logger = logger;
    }

    private async Task HandleRetry()
    {
        _retryCounter++;
        if (_retryCounter >= 2)
        {
            await DialogService.DisplayMessage(AppResources.LearningFailedTitle,
                AppResources.LearningFailedText,
                AppResources.OkMessage);
            await NavigationHelpers.NavigateToConnectingToControllerAsync(_styleManager, _carProfilesRepository, NavigationService);
        }
        else
        {
            await DialogService.DisplayMessage(AppResources.Warning,
                AppResources.LearningFailedRepeatText,
                AppResources.OkMessage);
        }
    }

    private Task<bool> ExecuteMinLearning(System.Threading.CancellationToken cancellationToken = default)
    {
        // This catch only sees synchronous errors such as a null XlrBluetoothDevice. Faults inside
        // the returned task surface at the await in CalibrateMinimum and are handled there.
        try
        {
            return _chipModuleManager.XlrBluetoothDevice!.ActivateMinLearningAsync(cancellationToken);
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Error at ExecuteMinLearning");
        }
        
        return Task.FromResult(false);
    }


    [RelayCommand]
    private async Task CalibrateMinimum()
    {
        try
        {
            using var cts = new System.Threading.CancellationTokenSource();
            // If the timeout makes the call throw, the catch below counts it as a failed attempt,
            // the same as a false result.
            cts.CancelAfter(3000);
            if (await ExecuteMinLearning(cts.Token))
            {
                await NavigationService.NavigateToAsync(ModalNavigationRoutes.MinSignalCalibratedRoute, null, true);
            }
            else
            {
                await HandleRetry();
            }
        }
        catch
        {
            await HandleRetry();
        }
    }

    public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
    {
    }

    public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
    {
        _retryCounter = 0;
    }
}

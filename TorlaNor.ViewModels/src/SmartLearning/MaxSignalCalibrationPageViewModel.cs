/*
 * Runs the maximum-signal learning step. A command asks the chip module's device to learn the
 * maximum and records on the active car profile that calibration ran. When the registered product
 * has a controller, it also switches smart features on, first on the device and then in the
 * profile, before moving to the calibrated page. Every failed step goes through one shared retry
 * counter that allows a single repeat, and the counter is reset each time the page is shown.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
namespace TorlaNor.ViewModels.SmartLearning;
public partial class MaxSignalCalibrationPageViewModel : BaseViewModel, INavigationAware
{
    private readonly IStyleManager _styleManager;
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly ILogger _logger;
    /// <summary>
    /// Counts failed attempts since the page was last shown. Only HandleRetry increments it, and
    /// only OnNavigatedTo resets it.
    /// </summary>
    private int _retryCounter;
    public MaxSignalCalibrationPageViewModel(IStyleManager styleManager, IChipModuleManager chipModuleManager, ICarProfilesRepository carProfilesRepository, ILogger logger, IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _styleManager = styleManager;
        _chipModuleManager = chipModuleManager;
        _carProfilesRepository = carProfilesRepository;
        _logger = logger;
    }
    /// <summary>
    /// On the first failure the counter becomes 1, so the user gets a warning asking them to repeat
    /// and stays on the page. On the second failure the counter reaches 2, which meets the limit,
    /// so the user gets the failure message and is sent to the connecting-to-controller flow.
    /// </summary>
    private async Task HandleRetry()
    {
        if (++_retryCounter >= 2)
        {
            await DialogService.DisplayMessage(AppResources.LearningFailedTitle, AppResources.LearningFailedText, AppResources.OkMessage);
            await NavigationHelpers.NavigateToConnectingToControllerAsync(_styleManager, _carProfilesRepository, NavigationService);
        }
        else
        {
            await DialogService.DisplayMessage(AppResources.Warning, AppResources.LearningFailedRepeatText, AppResources.OkMessage);
        }
    }
    /// <summary>
    /// Turns any exception from the device call, including cancellation when the 4-second token
    /// fires, into a logged false, so the caller handles it like any other failed learning.
    /// </summary>
    private async Task<bool> ExecuteMaxLearningWithSaveAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        try
        {
            return await _chipModuleManager.XlrBluetoothDevice.ActivateMaxLearningAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error at ExecuteMaxLearningWithSaveAsync");
        }
        return false;
    }
    /// <summary>
    /// The device task is returned without being awaited, so this catch only sees exceptions thrown
    /// while the call starts. A task that faults later raises its exception at the awaiting caller,
    /// where the outer catch in CalibrateMaximum logs it and counts a retry.
    /// </summary>
    private Task<bool> ExecuteSetSmartFeaturesAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        try
        {
            return _chipModuleManager.XlrBluetoothDevice?.SetSmartFeaturesAsync(smartFeaturesEnabled: true, cancellationToken);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error at ExecuteSetSmartFeaturesAsync");
        }
        return Task.FromResult(result: false);
    }
    /// <summary>
    /// When the profile has both product kinds, the Rx product takes precedence. If it has neither,
    /// the profile is saved unchanged. The repository's update result decides whether calibration
    /// goes on.
    /// </summary>
    private async Task<bool> UpdateCalibrationExecutedOnActiveXlrProductAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        ICarProfile activeCarProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true, cancellationToken);
        if (activeCarProfile.HasRx)
        {
            activeCarProfile.RegisteredRxProduct.CalibrationExecuted = true;
        }
        else if (activeCarProfile.HasXlr)
        {
            activeCarProfile.RegisteredXlrProduct.CalibrationExecuted = true;
        }
        return await _carProfilesRepository.UpdateCarProfileAsync(activeCarProfile, cancellationToken);
    }
    /// <summary>
    /// Uses the same Rx-first precedence as the calibration flag. Its boolean result is not checked
    /// by the caller.
    /// </summary>
    private async Task<bool> UpdateSmartFeatureEnabledOnActiveXlrProductAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        ICarProfile activeCarProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true, cancellationToken);
        if (activeCarProfile.HasRx)
        {
            activeCarProfile.RegisteredRxProduct.SmartFeatureEnabled = true;
        }
        else if (activeCarProfile.HasXlr)
        {
            activeCarProfile.RegisteredXlrProduct.SmartFeatureEnabled = true;
        }
        return await _carProfilesRepository.UpdateCarProfileAsync(activeCarProfile, cancellationToken);
    }
    /// <summary>
    /// When an Rx product is registered, its controller flag is returned directly and the Xlr
    /// product is not looked at. Otherwise the result is true only for a registered Xlr product
    /// that has a controller, and false when neither product is registered.
    /// </summary>
    private async Task<bool> ActiveXlrHasControllerAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        ICarProfile activeCarProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true, cancellationToken);
        if (activeCarProfile.HasRx)
        {
            return activeCarProfile.RegisteredRxProduct.HasController;
        }
        if (activeCarProfile.HasXlr && activeCarProfile.RegisteredXlrProduct.HasController)
        {
            return true;
        }
        return false;
    }
    [RelayCommand]
    private async Task CalibrateMaximum()
    {
        try
        {
            // IsBusy is set before any work and cleared in finally, so the busy state ends on
            // every path, including dialogs, navigation and exceptions.
            IsBusy = true;
            using CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            // Sets a 4000 ms budget for the whole chain, because the same token goes to learning,
            // the profile update and the smart-features call. The timer keeps running through the
            // Task.Delay below, so the smart-features command only gets whatever time is left.
            cancellationTokenSource.CancelAfter(4000);
            if (await ExecuteMaxLearningWithSaveAsync(cancellationTokenSource.Token))
            {
                _logger?.LogError("Learning executed ok, so store this info into system...");
                if (await UpdateCalibrationExecutedOnActiveXlrProductAsync(cancellationTokenSource.Token))
                {
                    _logger?.LogError("Car profile active found");
                    // Called without the token, so the controller check is not bound by the
                    // 4-second timeout.
                    if (await ActiveXlrHasControllerAsync())
                    {
                        _logger?.LogError("Car profile has controller");
                        // Waits between two Bluetooth commands before the device receives the next
                        // one.
                        await Task.Delay(TimeoutConstants.BetweenBleCommandsAwaitTimeout);
                        bool smartFeaturesSet = await ExecuteSetSmartFeaturesAsync(cancellationTokenSource.Token);
                        _logger?.LogError($"Smart features enabled {smartFeaturesSet}");
                        if (smartFeaturesSet)
                        {
                            await UpdateSmartFeatureEnabledOnActiveXlrProductAsync(cancellationTokenSource.Token);
                            _logger?.LogError("smart features feature stored as true");
                            // Navigation happens whatever the profile update returned.
                            await NavigationService.NavigateToAsync(ModalNavigationRoutes.MaxSignalCalibratedRoute);
                        }
                        else
                        {
                            await HandleRetry();
                        }
                    }
                    else
                    {
                        // Without a controller, smart features are skipped and calibration still
                        // counts as complete.
                        await NavigationService.NavigateToAsync(ModalNavigationRoutes.MaxSignalCalibratedRoute);
                    }
                }
                else
                {
                    await HandleRetry();
                }
            }
            else
            {
                await HandleRetry();
            }
        }
        catch (Exception ex)
        {
            // Any exception that escapes the chain, such as a repository call cancelled by the
            // timeout, counts as one failed attempt.
            _logger?.LogError(ex, "Error reporting at CalibrateMaximumCommand");
            await HandleRetry();
        }
        finally
        {
            IsBusy = false;
        }
    }
    public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
    {
    }
    public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
    {
        // Starts the count afresh on every visit, so each return to this page allows one repeat
        // again.
        _retryCounter = 0;
    }
}

/*
 * Drives the first OBD check: it scans for and connects to the Carista Bluetooth dongle, sets up
 * the UART link, reads the error data into the shared IObdErrorStorage and then opens the "first
 * check done" page. Progress and status text go to DialogService while the steps run. When a step
 * fails, a warning popup is shown and the method's boolean result tells the ExecuteFirstObdCheck
 * command whether to go on to the step-two route. The query parameters stored by
 * ApplyQueryAttributes are passed along on every navigation.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common;
using TorlaNor.Common.Helpers;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using System;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using TorlaNor.Abstractions.Obd;
using Constants = TorlaNor.Common.Constants;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels.Obd;

public partial class StepOnePageViewModel : BaseViewModel, Microsoft.Maui.Controls.IQueryAttributable
{
    private readonly ICaristaBluetoothManager _caristaBluetoothManager;
    private readonly IUartManager _uartManager;
    private readonly IObdErrorStorage _obdErrorStorage;
    /// <summary>
    /// Failed scans and failed connects both add to this count, and it stays on the instance from
    /// one run to the next. From the second failure on, a confirmation popup replaces the plain
    /// message.
    /// </summary>
    private int _pairFailedTries;

    /// <summary>
    /// Holds the query dictionary from ApplyQueryAttributes and passes it on unchanged when
    /// navigating; it is null until that method runs.
    /// </summary>
    private IDictionary<string, object> _navigateParameters;

    public StepOnePageViewModel(IDialogService progressDialogService, ICaristaBluetoothManager caristaBluetoothManager,
        IUartManager uartManager, IObdErrorStorage obdErrorStorage, IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _caristaBluetoothManager = caristaBluetoothManager;
        _uartManager = uartManager;
        _obdErrorStorage = obdErrorStorage;
    }

    /// <summary>
    /// Returns true only when a failure popup's confirmation result is false, and the caller then
    /// navigates to step two. A successful run navigates by itself and returns false, as does a
    /// first failed scan or connect.
    /// </summary>
    private async Task<bool> ExecuteFirstObdCheckAsync()
    {
        try
        {
            await DialogService.ShowProgressDialogAsync(0, LocalizationResources.AppResources.ObdSearchForObdDevice, "");
            // The scan-progress reporter and the dongle scan run at the same time, and this line
            // waits for both to finish.
            await Task.WhenAll(ScanProgressReportHelper.ReportScanWorkProgressAsync(base.DialogService), _caristaBluetoothManager.StartScanForCaristaDongleAsync());
            DialogService.Progress += 0.1;

            // No dongle was found in the scan. On the first failure a plain message is shown and
            // false is returned; from the second failure on, the negated confirmation result is
            // returned.
            if (_caristaBluetoothManager.CaristaBluetoothDongle == null)
            {
                _pairFailedTries++;
                if (_pairFailedTries >= 2)
                {
                    var keepBluetoothHelpNavigation = await DialogService.DisplayCustomConfirmationMessage
                        ("WarningPopup",
                        LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                        LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                        LocalizationResources.AppResources.TryAgainButton, true, false);
                    return !keepBluetoothHelpNavigation;
                }
                await DialogService.DisplayCustomMessage("WarningPopup",
                    LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                    LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                    LocalizationResources.AppResources.TryAgainButton, true);
                return false;
            }

            DialogService.Progress += 0.05;

            await _caristaBluetoothManager.ConnectToDeviceAsync();
            // The null check above guarantees a dongle object here, so this only tests whether the
            // connection succeeded. Failures follow the same two-tier handling as the scan.
            if (_caristaBluetoothManager.CaristaBluetoothDongle.State != DeviceState.Connected)
            {
                _pairFailedTries++;
                if (_pairFailedTries >= 2)
                {
                    var keepBluetoothHelpNavigation = await DialogService.DisplayCustomConfirmationMessage
                        ("WarningPopup",
                        LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                        LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                        LocalizationResources.AppResources.TryAgainButton, true, false);
                    return !keepBluetoothHelpNavigation;
                }
                await DialogService.DisplayCustomMessage("WarningPopup",
                    LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                    LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                    LocalizationResources.AppResources.TryAgainButton, true);
                return false;
            }

            DialogService.LoaderMessage = LocalizationResources.AppResources.SuccessfullyConnectedToObdMessage;
            // Keeps the success message on screen for three seconds before the UART setup starts.
            await Task.Delay(3000);

            DialogService.Progress += 0.1;

            // The plain exceptions thrown below are caught by the general catch, which tracks them
            // and shows the WarningPopup confirmation.
            if (!await _uartManager.InitializeAsync())
            {
                throw new Exception();
            }

            DialogService.Progress += 0.05;

            // The Key of the returned pair is used as the success flag of the initial command.
            var commandExecuting = await InitialConnectionFacade.ExecuteInitialCommandAsync(_uartManager);
            if (!commandExecuting.Key)
            {
                throw new Exception();
            }

            DialogService.LoaderMessage = LocalizationResources.AppResources.ReadingOdb2ErrorsMessage;

            DialogService.Progress += 0.05;

            if (!await CommandManager.ExecuteObd2Command0100Async(_uartManager))
            {
                throw new Exception();
            }

            DialogService.Progress += 0.05;
            // The three reads that follow store the error count, then pending errors, then
            // permanent errors in the shared error storage, each after a further 0.05 of progress.
            var numberOfErrors = await CommandManager.ExecuteObd2Command0101Async(_uartManager);
            _obdErrorStorage.NoOfErrors = numberOfErrors;

            DialogService.Progress += 0.05;
            var pendingErrors = await CommandManager.ExecuteObd2Command07Async(_uartManager);
            _obdErrorStorage.PendingErrors = pendingErrors;

            DialogService.Progress += 0.05;
            var permanentErrors = await CommandManager.ExecuteObd2Command03Async(_uartManager);
            _obdErrorStorage.PermanentErrors = permanentErrors;

            // From a start of 0, the additions above come to 0.5 after the permanent-error read,
            // not counting anything added during the scan. Progress is then set straight to 0.95
            // and reaches 1 after the disconnect.
            DialogService.Progress = 0.95;
            // The dongle is disconnected before navigating, so the next page starts without an
            // open connection.
            await _caristaBluetoothManager.DisconnectFromCaristaDongleAsync();
            DialogService.Progress = 1;

            await Task.Delay(500);

            await NavigationService.NavigateToAsync(Constants.NavigationRoutes.ObdFirstCheckDoneRoute,
                _navigateParameters, true);

            return false;
        }
        catch (UartException ex)
        {
            // Each tracked error is tagged with the entered serial number, or "n/a" when there is
            // none. UartException has to be caught before the general Exception handler; only this
            // case uses the InternetConnectionPopup.
            Crashes.TrackError(ex, new Dictionary<string, string>{{"SN", UserSession.EnteredSerialNumber ?? "n/a"}});
            var keepBluetoothAndObdHelpNavigation = await DialogService.DisplayCustomConfirmationMessage
                ("InternetConnectionPopup",
                    LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                    LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                    LocalizationResources.AppResources.TryAgainButton, true, false);
            return !keepBluetoothAndObdHelpNavigation;
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex, new Dictionary<string, string>{{"SN", UserSession.EnteredSerialNumber ?? "n/a"}});
            var keepBluetoothHelpNavigation = await DialogService.DisplayCustomConfirmationMessage
                ("WarningPopup",
                    LocalizationResources.AppResources.CommunicationFailWithObdTitle,
                    LocalizationResources.AppResources.CommunicationFailWithObdMessage,
                    LocalizationResources.AppResources.TryAgainButton, true, false);
            return !keepBluetoothHelpNavigation;
        }
        finally
        {
            // The progress dialog is closed on every exit, including after the success navigation
            // has completed.
            await DialogService.CloseProgressDialogAsync(true);
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _navigateParameters = query;
    }

    [RelayCommand]
    private Task GoBack() => ExecuteAsBusy(() => NavigationService.GoBackAsync());

    [RelayCommand]
    private async Task ExecuteFirstObdCheck()
    {
        await ExecuteAsBusy(async () =>
        {
            // The page only moves to step two when the check reports true; a successful check has
            // already navigated to the first-check-done route.
            var isSuccess = await ExecuteFirstObdCheckAsync();
            if (isSuccess)
            {
                await NavigationService.NavigateToAsync(Constants.NavigationRoutes.ObdStepTwoRoute, _navigateParameters, true);
            }
        });
    }
}

/*
 * Runs an on-vehicle OBD check after installation and routes the user by its outcome. It opens a
 * progress dialog, which the finally block closes on every path. It then scans for the dongle,
 * connects, initialises the UART link, sends OBD-II requests, disconnects, and compares the
 * trouble codes it read with those already held in error storage. No new codes leads to the
 * serial-number entry route, and new codes lead to the error-detection route with their count.
 * Failed scans or connects are counted in instance state across calls, and failures end in a
 * prompt whose answer is negated into the returned bool.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.BLE.Abstractions;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Common.Constants;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorlaNor.ViewModels.Obd;

public abstract class CheckErrorBaseViewModel : BaseViewModel
{
    private readonly ICaristaBluetoothManager _caristaBluetoothManager;
    private readonly IUartManager _uartManager;
    private readonly IObdErrorStorage _obdErrorStorage;

    /// <summary>
    /// Counts failed scan or connect attempts on this instance across calls. Nothing here resets
    /// it, so the first failure shows a plain message and every later failure shows the
    /// confirmation prompt.
    /// </summary>
    private int _pairFailedTries;

    protected CheckErrorBaseViewModel(IDialogService progressDialogService,
        ICaristaBluetoothManager caristaBluetoothManager,
        IUartManager uartManager,
        IObdErrorStorage obdErrorStorage,
        IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _caristaBluetoothManager = caristaBluetoothManager;
        _uartManager = uartManager;
        _obdErrorStorage = obdErrorStorage;
    }

    /// <summary>
    /// The result is true only when a failure prompt is answered with false; the first connection
    /// failure and the successful path both return false. withObdErrorReset adds the mode 04
    /// request and selects the "with reset" analytics events.
    /// </summary>
    public async Task<bool> AfterInstallationObdCheckAsync(bool withObdErrorReset = false)
    {
        try
        {
            await DialogService.ShowProgressDialogAsync(0.0, AppResources.ObdSearchForObdDevice, "", true);
            // Runs the progress reporter and the scan together and waits for both, so the dongle
            // check below sees the finished scan.
            await Task.WhenAll(ScanProgressReportHelper.ReportScanWorkProgressAsync(DialogService),
                _caristaBluetoothManager.StartScanForCaristaDongleAsync());
            DialogService.Progress += 0.1;
            // A null dongle means the scan found nothing, which counts as one failed try.
            if (_caristaBluetoothManager.CaristaBluetoothDongle is null)
            {
                _pairFailedTries++;
                if (_pairFailedTries >= 2)
                {
                    var answer = await DialogService.DisplayCustomConfirmationMessage("WarningPopup", AppResources.CommunicationFailWithObdTitle,
                        AppResources.CommunicationFailWithObdMessage,
                        AppResources.TryAgainButton, true, true);
                    return !answer;
                }
                else
                {
                    // Forced, as the progress dialog is still open and would suppress it.
                    await DialogService.DisplayCustomMessage("WarningPopup", AppResources.CommunicationFailWithObdTitle,
                        AppResources.CommunicationFailWithObdMessage, AppResources.TryAgainButton, true);
                }

                return false;
            }

            DialogService.Progress += 0.1;

            await _caristaBluetoothManager.ConnectToDeviceAsync();

            // Connecting can return without reaching the Connected state, so the state is checked
            // here instead of trusting the call.
            if (_caristaBluetoothManager.CaristaBluetoothDongle.State != DeviceState.Connected)
            {
                _pairFailedTries++;
                if (_pairFailedTries >= 2)
                {
                    var answer = await DialogService.DisplayCustomConfirmationMessage("WarningPopup", AppResources.CommunicationFailWithObdTitle,
                        AppResources.CommunicationFailWithObdMessage,
                        AppResources.TryAgainButton, true, true);
                    return !answer;
                }
                else
                {
                    // Forced, as the progress dialog is still open and would suppress it.
                    await DialogService.DisplayCustomMessage("WarningPopup", AppResources.CommunicationFailWithObdTitle,
                        AppResources.CommunicationFailWithObdMessage, AppResources.TryAgainButton, true);
                }

                return false;
            }
            
            DialogService.LoaderMessage = AppResources.SuccessfullyConnectedToObdMessage;
            // The success message stays visible for three seconds before the UART link is set up.
            await Task.Delay(3000);
            DialogService.Progress += 0.1;

            // From here on, failures are thrown as plain exceptions, so the generic catch records
            // them and shows the retry prompt.
            if (!await _uartManager.InitializeAsync())
            {
                throw new Exception();
            }

            DialogService.Progress += 0.05;

            var customInitializeCommandResult = await InitialConnectionFacade.ExecuteInitialCommandAsync(_uartManager);
            if (customInitializeCommandResult.Key is false)
            {
                throw new Exception();
            }
            
            DialogService.LoaderMessage = AppResources.ReadingOdb2ErrorsMessage;
            
            DialogService.Progress += 0.05;

            // Only the 0100 request must succeed; the results of the 04 and 0101 calls are not
            // checked.
            if (!await CommandManager.ExecuteObd2Command0100Async(_uartManager))
            {
                throw new Exception();
            }

            if (withObdErrorReset)
            {
                DialogService.Progress += 0.05;
                // Mode 04 is the OBD-II request to clear stored trouble codes, and the five-second
                // pause separates it from the reads that follow.
                await CommandManager.ExecuteObd2Command04Async(_uartManager);
                await Task.Delay(5000);
            }

            DialogService.Progress += 0.05;
            await CommandManager.ExecuteObd2Command0101Async(_uartManager);
            DialogService.Progress += 0.05;
            // Mode 07 reads pending codes and mode 03 stored codes; both results are merged below.
            var command07Result = await CommandManager.ExecuteObd2Command07Async(_uartManager, false);
            DialogService.Progress += 0.05;
            var command03Result = await CommandManager.ExecuteObd2Command03Async(_uartManager, false);
            // Progress is set absolutely rather than incremented, so the bar ends at 0.95 and then
            // 1.0 whatever the scan reporter and the earlier steps added.
            DialogService.Progress = 0.95;
            // The dongle is released before the comparison and navigation, which need no further
            // OBD traffic.
            await _caristaBluetoothManager.DisconnectFromCaristaDongleAsync();
            DialogService.Progress = 1.0;
            await Task.Delay(500);

            var previouslyStoredErrors = new List<string>();
            // Pending and permanent stored codes are pooled, so a code that moved from one list to
            // the other does not count as new.
            previouslyStoredErrors.AddRange(_obdErrorStorage.PendingErrors);
            previouslyStoredErrors.AddRange(_obdErrorStorage.PermanentErrors);

            var currentDetectedErrors = new List<string>();
            currentDetectedErrors.AddRange(command07Result);
            currentDetectedErrors.AddRange(command03Result);

            // Except returns distinct codes that are not already stored. With stored A and
            // detected A, B, B the result is the single code B, and its length is the count passed
            // to the next page.
            var newErrors = currentDetectedErrors.Except(previouslyStoredErrors).ToArray();

            if (!newErrors.Any())
            {
                Analytics.TrackEvent(withObdErrorReset ? TrackEventNames.SecondCheckWithResetNoNewErrors : TrackEventNames.SecondCheckNoNewErrors);
                var navigationParameters = new Dictionary<string, object>
                {
                    { NavigationParameterKeys.ObdCheckFinished, true },
                };

                // The navigation and the two-second auto-closing popup start together and are
                // awaited as a pair.
                var navigationToAfterNoObdErrorTask = NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute, navigationParameters, false);
                var displayAutoClosingPopupTask = DialogService.DisplayAutoCloseCustomMessage("CheckPopup",
                    AppResources.NoOdbErrorDetectedTitle,
                    AppResources.AutomaticRedirectionToDrivingModeMessage, TimeSpan.FromSeconds(2));
                await Task.WhenAll(navigationToAfterNoObdErrorTask, displayAutoClosingPopupTask);
            }
            else
            {
                // The Report property repeats the serial number and the new codes, stamped with
                // local time in day.month.year form.
                Analytics.TrackEvent(withObdErrorReset ? TrackEventNames.SecondCheckWithResetNewErrors : TrackEventNames.SecondCheckWithNewErrors, new Dictionary<string, string>
                {
                    { "SN", UserSession.EnteredSerialNumber },
                    { "NewErrors", string.Join(",", newErrors) },
                    { "Report", $"SN={UserSession.EnteredSerialNumber}; New Errors={string.Join(",", newErrors)}, DateTime={DateTime.Now:d.M.yyyy HH:mm:ss}" },
                });
                var navigationParameters = new Dictionary<string, object>
                {
                    { NavigationParameterKeys.NoOfErrorsDetected, newErrors.Length }
                };

                await NavigationService.NavigateToAsync(NavigationRoutes.ObdErrorDetectionRoute, navigationParameters, true);
            }
        }
        catch (UartException uartException)
        {
            Crashes.TrackError(uartException, new Dictionary<string, string>
            {
                { "SN", UserSession.EnteredSerialNumber ?? "n/a" },
            });
            var answer = await DialogService.DisplayCustomConfirmationMessage("InternetConnectionPopup", AppResources.CommunicationFailWithObdTitle,
                AppResources.CommunicationFailWithObdMessage,
                AppResources.TryAgainButton, true, true);
            return !answer;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e, new Dictionary<string, string>
            {
                { "SN", UserSession.EnteredSerialNumber ?? "n/a" },
            });
            var answer = await DialogService.DisplayCustomConfirmationMessage("WarningPopup", AppResources.CommunicationFailWithObdTitle,
                AppResources.CommunicationFailWithObdMessage,
                AppResources.TryAgainButton, true, true);
            return !answer;
        }
        finally
        {
            // This also runs after the early returns, so any popup shown in the failure branches
            // appears while the progress dialog is still open.
            await DialogService.CloseProgressDialogAsync(true);
        }

        // Reached only after a successful check has navigated away.
        return false;
    }
}

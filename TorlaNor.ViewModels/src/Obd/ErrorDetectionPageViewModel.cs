/*
 * Drives the page shown after an OBD check found errors. It displays the error count passed in by
 * navigation, and offers retrying the check, opening Carista, showing error information, reaching
 * support, or ignoring the errors. The count arrives in two steps: ApplyQueryAttributes stores the
 * query and OnNavigatedTo reads it, so the query must be applied before the page is navigated to.
 * Ignoring the errors and a successful retry both leave through
 * NavigateToTuningProConnectivityAsync.
 */
namespace TorlaNor.ViewModels.Obd;

using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using CommunityToolkit.Mvvm.ComponentModel;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using AppResources = TorlaNor.Localization.TuningPro.LocalizationResources.AppResources;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Abstractions.Obd;

public partial class ErrorDetectionPageViewModel : CheckErrorBaseViewModel, INavigationAware, IQueryAttributable
{
    private IOpenCaristaAppService openCaristaAppService;

    /// <summary>
    /// Holds the query from the last navigation and stays null until ApplyQueryAttributes runs.
    /// </summary>
    private IDictionary<string, object> _navigateParameters;

    /// <summary>
    /// The generated NoOfErrorsDetected property notifies the view when OnNavigatedTo assigns it.
    /// </summary>
    [ObservableProperty]
    private string _noOfErrorsDetected;

    public ErrorDetectionPageViewModel(
        IDialogService progressDialogService,
        ICaristaBluetoothManager caristaBluetoothManager,
        IUartManager uartManager,
        IOpenCaristaAppService openCaristaAppService,
        IObdErrorStorage obdErrorStorage,
        IServiceProvider serviceProvider)
        : base(progressDialogService, caristaBluetoothManager, uartManager, obdErrorStorage, serviceProvider)
    {
        this.openCaristaAppService = openCaristaAppService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _navigateParameters = query;
    }

    [RelayCommand]
    private Task GoBack() => ExecuteAsBusy(() => NavigationService.GoBackAsync());

    [RelayCommand]
    private async Task ShowErrorInfo()
    {
        await DialogService.DisplayCustomMessage("ErrorInformationPopup", string.Empty, string.Empty, AppResources.CloseButton, false);
    }

    [RelayCommand]
    private async Task GoToCarista()
    {
        await this.openCaristaAppService.GoToCaristaAsync();
    }

    [RelayCommand]
    private async Task Ignore()
    {
        // The event is sent before navigation starts, so it goes out even if navigation fails.
        Analytics.TrackEvent(TrackEventNames.IgnoreOdbErrors);
        await NavigateToTuningProConnectivityAsync();
    }

    [RelayCommand]
    private async Task GoToObdSupportPage()
    {
        IsBusy = true;
        await NavigationService.NavigateToAsync(NavigationRoutes.ObdSupportRoute, null, true);
        IsBusy = false;
    }

    [RelayCommand]
    private async Task RepeatErrorCheck()
    {
        // A false result skips navigation and keeps the user on this page, so they can retry.
        var checkResult = await AfterInstallationObdCheckAsync(true);
        if (checkResult)
        {
            await NavigateToTuningProConnectivityAsync();
        }
    }

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    public void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        // Falls back to an empty string when no query was applied or the query lacks the count
        // key. A count of 3 becomes the text "3".
        NoOfErrorsDetected = _navigateParameters?.ContainsKey(NavigationParameterKeys.NoOfErrorsDetected) == true ?
                                _navigateParameters[NavigationParameterKeys.NoOfErrorsDetected].ToString()
                                : string.Empty;
    }

    /// <summary>
    /// Helper method, will be used multiple times
    /// </summary>
    private async Task NavigateToTuningProConnectivityAsync()
    {
        // The serial-number route receives ObdCheckFinished = true, the same flag that
        // PresentationPageViewModel.Skip sets on its way to that route.
        var navigationParameters = new Dictionary<string, object>()
        {
            { NavigationParameterKeys.ObdCheckFinished, true },
        };

        await this.NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute, navigationParameters, true);
    }
}

/*
 * Shows the installation step: on arrival it takes the manual URL from the navigation parameters,
 * and it can open that URL in the external browser. The same parameters move on unchanged to step
 * three. The URL is set in OnNavigatedTo from the dictionary that ApplyQueryAttributes stored, so
 * the query has to be applied before navigation completes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using TorlaNor.Common;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Navigation;
using Constants = TorlaNor.Common.Constants;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorlaNor.ViewModels.Obd;

public partial class StepTwoPageViewModel : BaseViewModel, INavigationAware, Microsoft.Maui.Controls.IQueryAttributable
{
    private readonly ILogger _logger;

    private IDictionary<string, object> _navigateParameters;

    [ObservableProperty]
    private string _torlaNorManualUrl;

    public StepTwoPageViewModel(IServiceProvider serviceProvider, ILogger logger) : base(serviceProvider)
    {
        _logger = logger;
    }

    public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
    {
    }

    public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
    {
        // ?? binds tighter than ?:, so a missing dictionary or missing Url key gives false and the
        // URL becomes null. For example, a query with no Url entry leaves TorlaNorManualUrl null.
        TorlaNorManualUrl = _navigateParameters?.ContainsKey(Constants.NavigationParameterKeys.Url) ?? false
            ? _navigateParameters[Constants.NavigationParameterKeys.Url].ToString()
            : null;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _navigateParameters = query;
    }

    [RelayCommand()]
    private async Task NextStep()
    {
        await ExecuteAsBusy(async () =>
        {
            // Passes the same parameter dictionary on, so values such as the URL are still there
            // on the step-three page.
            await NavigationService.NavigateToAsync(Constants.NavigationRoutes.ObdStepThreeRoute, _navigateParameters, true);
        });
    }

    [RelayCommand()]
    private async Task DownloadInstallationGuide()
    {
        await ExecuteAsBusy(async () =>
        {
            try
            {
                // A null URL throws inside the try block, so it is logged like any failure from
                // the browser call and nothing opens.
                await Browser.OpenAsync(TorlaNorManualUrl ?? throw new Exception("TorlaNorManualUrl is null, exiting DownloadInstallationGuide"), BrowserLaunchMode.External);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed executing DownloadInstallationGuide");
            }
        });
    }
}

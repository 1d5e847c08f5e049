/*
 * Runs the post-installation OBD check through the inherited AfterInstallationObdCheckAsync. On
 * success it marks the navigation parameters as finished and navigates to the enter-serial-number
 * root route. The navigation hooks have empty bodies.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Constants = TorlaNor.Common.Constants;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Common.Maui.Helpers;

namespace TorlaNor.ViewModels.Obd;

public partial class StepThreePageViewModel : CheckErrorBaseViewModel, INavigationAware
{
    private IDictionary<string, object> _navigateParameters;

    public StepThreePageViewModel(IDialogService progressDialogService, ICaristaBluetoothManager caristaBluetoothManager,
    IUartManager uartManager, IObdErrorStorage obdErrorStorage, IServiceProvider serviceProvider) : base(progressDialogService, caristaBluetoothManager, uartManager, obdErrorStorage, serviceProvider)
    {
    }

    [RelayCommand]
    private async Task ExecuteAfterInstallationObdCheck()
    {
        await ExecuteAsBusy(async () =>
        {
            // The false argument goes unchanged to the base class check, whose behaviour is
            // defined there.
            var isSuccess = await AfterInstallationObdCheckAsync(false);
            if (isSuccess)
            {
                // The dictionary is created here when ApplyQueryAttributes has not supplied one.
                // When it has, the flag is written into the stored dictionary that came from the
                // query.
                _navigateParameters ??= new Dictionary<string, object>();
                _navigateParameters.ReplaceOrAddKey(Constants.NavigationParameterKeys.ObdCheckFinished, true);
                await NavigationService.NavigateToAsync(Constants.NavigationRootRoutes.EnterSerialNumberRoute, _navigateParameters, true);
            }
        });
    }

    /// <summary>
    /// Required by INavigationAware; nothing needs doing when leaving or entering this page.
    /// </summary>
    public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
    {
    }

    public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _navigateParameters = query;
    }
}

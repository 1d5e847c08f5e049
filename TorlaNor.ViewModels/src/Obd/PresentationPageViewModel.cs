/*
 * Introduces the OBD configuration and lets the user either continue to step one or skip OBD setup
 * entirely. NextStep forwards whatever query this page received unchanged. Skip forwards the same
 * query with ObdCheckFinished added and goes straight to the serial-number route.
 */
namespace TorlaNor.ViewModels.Obd;

using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using System.Threading.Tasks;

/// <summary>
/// Screen set up viewmodel class
/// </summary>
public partial class PresentationPageViewModel : BaseViewModel, IQueryAttributable
{
    private IDictionary<string, object> _navigateParameters;

    public PresentationPageViewModel(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _navigateParameters = query;
    }

    [RelayCommand]
    private Task GoBack() => ExecuteAsBusy(() => NavigationService.GoBackAsync());

    /// <summary>
    /// Trigger load async method navigate to the next page
    /// </summary>
    [RelayCommand]
    private async Task NextStep()
    {
        await ExecuteAsBusy(async () =>
        {
            // Passes on the stored query, which is null if none was applied.
            await NavigationService.NavigateToAsync(NavigationRoutes.ObdStepOneRoute, _navigateParameters, true);
        });
    }

    [RelayCommand]
    private async Task Skip()
    {
        // Nothing happens unless the user confirms the skip.
        if (await DialogService.DisplayConfirmationMessage(AppResources.Skip, AppResources.SkipObdConfigurationQuestion, true, false))
        {
            await ExecuteAsBusy(async () =>
            {
                // No query may have been applied, so a fresh dictionary is created before the flag
                // is added.
                if (this._navigateParameters == null)
                {
                    this._navigateParameters = new Dictionary<string, object>();
                }

                // ReplaceOrAddKey sets the flag whether or not the key is already present.
                this._navigateParameters.ReplaceOrAddKey(NavigationParameterKeys.ObdCheckFinished, true);
                await NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute, this._navigateParameters, true);
            });
        }
    }
}

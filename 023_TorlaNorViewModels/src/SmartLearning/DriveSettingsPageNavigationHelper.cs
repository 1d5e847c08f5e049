using System;
using System.Threading.Tasks;
using Prism.Navigation;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.SmartLearning;

public static class DriveSettingsPageNavigationHelper
{
    /// <summary>
    /// Opens the RX drive settings only when the active profile has an RX; a null profile or any
    /// error goes to the plain drive settings page.
    /// </summary>
    public static async Task<INavigationResult> NavigateToDrivingPageAsync(ICarProfilesRepository carProfilesRepository, INavigationService navigationService)
    {
        try
        {
            var carProfile = await carProfilesRepository.GetActiveCarProfileAsync();
            await navigationService.NavigateAsync(carProfile is { HasRx: true }
                ? "RxDriveSettingsPage"
                : "DriveSettingsPage");
        }
        catch (Exception e)
        {
            _ = e;
            await navigationService.NavigateAsync("DriveSettingsPage");
        }
        // Always returns a new empty result, whatever happened in the navigation calls.
        return new NavigationResult();
    }
}

/*
 * Opens the drive settings page that fits the active car profile: the Rx variant when the profile
 * has Rx, otherwise the standard page.
 */
using System;
using System.Threading.Tasks;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.SmartLearning;

public static class DriveSettingsPageNavigationHelper
{
    public static async Task NavigateToDrivingPageAsync(ICarProfilesRepository carProfilesRepository, INavigationService navigationService)
    {
        try
        {
            var carProfile = await carProfilesRepository.GetActiveCarProfileAsync();
            // A null profile fails the property pattern and gets the standard route.
            await navigationService.NavigateToAsync(carProfile is { HasRx: true }
                ? NavigationRootRoutes.RxDriveSettingsRoute
                : NavigationRootRoutes.DriveSettingsRoute);
        }
        catch (Exception e)
        {
            _ = e;
            // Any failure while reading the profile or navigating falls back to the standard
            // route; a failure of this second navigation propagates to the caller.
            await navigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute);
        }
    }
}

/*
 * Shared navigation shortcuts. The driving flow reads the active car profile and picks the Rx
 * drive settings route when that profile has Rx, otherwise the standard drive settings route. The
 * controller flow first applies the matching style and checks whether the registered Rx or Xlr
 * product has a controller. If one does, it opens the controller connection modal; otherwise it
 * continues with the driving flow. Errors are logged and end at the driving routes. Camera-gated
 * navigation proceeds only after the camera permission check passes.
 */
namespace TorlaNor.Common.Maui.Helpers;

using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Navigation;
using Constants;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Data.Abstractions.Data;

public static class NavigationHelpers
{
    private static readonly ILogger _logger;
    
    static NavigationHelpers()
    {
    }

    public static Task RootMasterPageNavigateAsync(this INavigationService navigationService, string pageName, IDictionary<string, object> parameters = null)
    {
        return navigationService.NavigateToRootAsync(pageName, parameters);
    }

    public static async Task NavigateToDrivingPageAsync(ICarProfilesRepository carProfilesRepository, INavigationService navigationService)
    {
        try
        {
            var activeCarProfile = await carProfilesRepository.GetActiveCarProfileAsync();
            // A null active profile is treated like a profile without Rx.
            await navigationService.NavigateToAsync(activeCarProfile != null && activeCarProfile.HasRx
                ? NavigationRootRoutes.RxDriveSettingsRoute
                : NavigationRootRoutes.DriveSettingsRoute);
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Error in NavigateToDrivingPageAsync");
            // This fallback is not inside a try, so an exception thrown here reaches the caller.
            await navigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute);
        }
    }
    
    public static async Task NavigateToConnectingToControllerAsync(IStyleManager styleManager, ICarProfilesRepository carProfilesRepository, INavigationService navigationService)
    {
        try
        {
            bool hasController = false;
            var activeCarProfile = await carProfilesRepository.GetActiveCarProfileAsync();
            // The style is applied before any navigation, so the next page appears with the Rx or
            // default theme.
            styleManager.ApplyStyle(activeCarProfile != null && activeCarProfile.HasRx ? "rxstyle" : "default");
            if (activeCarProfile != null)
            {
                // Rx takes precedence: a profile with both Rx and Xlr uses only the Rx product's
                // controller flag. With neither, hasController stays false. If the chosen
                // registered product is null, the exception is caught below and the flow falls
                // back to the driving page.
                hasController = activeCarProfile.HasRx
                    ? activeCarProfile.RegisteredRxProduct.HasController
                    : activeCarProfile.HasXlr ? activeCarProfile.RegisteredXlrProduct.HasController : false;
            }

            if (hasController)
            {
                await navigationService.NavigateToModalAsync(ModalNavigationRoutes.ConnectControllerToXlrRoute);
            }
            else
            {
                await NavigateToDrivingPageAsync(carProfilesRepository, navigationService);
            }
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Error in NavigateToConnectingToControllerAsync");
            await NavigateToDrivingPageAsync(carProfilesRepository, navigationService);
        }
    }    
    
    public static async Task NavigateWithCameraPermissionsAsync(RouteInfo routeInfo, INavigationService navigationService, IDictionary<string, object> parameters = null)
    {
        try
        {
            // When the check returns false, the method returns without navigating or logging.
            // Exceptions are logged and swallowed, so callers cannot tell either outcome from a
            // successful navigation.
            if (!await Utils.CheckPermissions(new Permissions.Camera()))
            {
                return;
            }

            await navigationService.NavigateToAsync(routeInfo,parameters);
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Error at NavigateWithCameraPermissionsAsync");
        }
    }
}

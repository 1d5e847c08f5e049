/*
 * Handles a popup with three actions: start a new car profile by scanning a barcode once camera
 * permission is granted, go to the car profiles list to add a product to an existing profile, or
 * close the modal. The first two show a warning instead while the user session is in demo mode.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Models;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace TorlaNor.ViewModels
{
    public partial class CarProfilesNewProductPopupViewModel : BaseViewModel
    {
        public CarProfilesNewProductPopupViewModel(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {   
        }

        [RelayCommand]
        Task NewCarProfile()
        {
            // The demo check runs before ExecuteAsBusy, so the warning appears without IsBusy
            // being set.
            if (UserSession.IsInDemoMode)
            {
                return DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
            }

            return ExecuteAsBusy(() => NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService));
        }

        [RelayCommand]
        async Task AddProductToExistingProfile()
        {
            await ExecuteAsBusy(async () =>
            {

                // In this command the demo warning is shown inside ExecuteAsBusy, so IsBusy stays
                // true until the dialog call finishes.
                if (UserSession.IsInDemoMode)
                {
                    await DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
                    return;
                }

                // The entry is added with a null value, so the navigation parameters hold only
                // this key.
                Dictionary<string, object> dict = new Dictionary<string, object>
                {
                    [NavigationParameterKeys.AddingProductToExistingCarProfile] = null
                };

                await NavigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesRoute, dict, true);
            });
        }

        [RelayCommand]
        Task Close()
        {
            // IsBusy is set around the modal close, with the default 100 ms delay before the close
            // starts.
            return ExecuteAsBusy(() => NavigationService.CloseModalAsync(true));
        }
    }
}

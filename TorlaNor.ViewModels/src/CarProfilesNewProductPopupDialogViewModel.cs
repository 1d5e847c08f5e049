/*
 * Backs a popup with three choices: start a new car profile through the barcode scanner, open the
 * car profiles list to add the product to an existing profile, or close the popup. Both add paths
 * are refused in demo mode with a message.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.Maui.Helpers;

namespace TorlaNor.ViewModels
{
    public class CarProfilesNewProductPopupDialogViewModel : BaseViewModel
    {
        #region Commands

        public IAsyncRelayCommand NewCarProfileCommand { get; set; }

        public IAsyncRelayCommand AddProductToExistingProfileCommand { get; set; }

        public IAsyncRelayCommand CloseCommand { get; set; }

        #endregion

        public CarProfilesNewProductPopupDialogViewModel(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            NewCarProfileCommand = new AsyncRelayCommand(async () =>
            {
                // Here the demo check runs before ExecuteAsBusy, while the next command runs it
                // inside.
                if (UserSession.IsInDemoMode)
                {
                    await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("NotSupportedInDemoMode"),
                            TranslateManager.TranslateKey("CloseButton"));
                    return;
                }

                await ExecuteAsBusy(async () =>
                {
                    // Clears the selected id before the scan route opens, so no earlier profile
                    // stays selected.
                    UserSession.SelectedCarProfileId = null;
                    await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService);
                });
            });

            AddProductToExistingProfileCommand = new AsyncRelayCommand(async () =>
            {
                await ExecuteAsBusy(async () =>
                {
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("NotSupportedInDemoMode"),
                            TranslateManager.TranslateKey("CloseButton"));
                        return;
                    }

                    // The key is sent with a null value, so a receiver can only test whether it is
                    // present.
                    await NavigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesRoute, new Dictionary<string, object>()
                    {
                        {NavigationParameterKeys.AddingProductToExistingCarProfile, null }
                    });
                });
            });

            CloseCommand = new AsyncRelayCommand(async () =>
            {
                await ExecuteAsBusy(async () => await NavigationService.GoBackAsync());
            });
        }
    }
}

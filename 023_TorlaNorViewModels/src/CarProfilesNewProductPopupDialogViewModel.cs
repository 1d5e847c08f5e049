using System;
using Xamarin.CommunityToolkit.ObjectModel;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.XForms.Localization;
using TorlaNor.Common.XForms.Helpers;

namespace TorlaNor.ViewModels
{
    /// <summary>
    /// Popup offering to start a new profile or to add a product to an existing one. Both options
    /// are blocked in demo mode.
    /// </summary>
    public class CarProfilesNewProductPopupDialogViewModel : BaseViewModel
    {
        #region Commands

        public IAsyncCommand NewCarProfileCommand { get; set; }

        public IAsyncCommand AddProductToExistingProfileCommand { get; set; }

        public IAsyncCommand CloseCommand { get; set; }

        #endregion

        public CarProfilesNewProductPopupDialogViewModel()
        {
            NewCarProfileCommand = new AsyncCommand(async () =>
            {
                if (UserSession.IsInDemoMode)
                {
                    await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("NotSupportedInDemoMode"),
                            TranslateManager.TranslateKey("CloseButton"));
                    return;
                }

                await ExecuteAsBusy(async () =>
                {
                    // Clear the selection so no earlier profile stays selected for the scan flow.
                    UserSession.SelectedCarProfileId = null;
                    // Scanning uses the camera, so navigation goes through the permission helper.
                    await NavigationHelpers.NavigateWithCameraPermissionsAsync("ScanBarCodePage", NavigationService);
                }, displayLoading: false);
            });

            AddProductToExistingProfileCommand = new AsyncCommand(async () =>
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

                    // Only the key matters here; its value is null.
                    await NavigationService.NavigateAsync("CarProfilesPage", new Prism.Navigation.NavigationParameters()
                    {
                        {NavigationParameterKeys.SelectOnlyCarProfile, null }
                    });
                }, displayLoading: false);
            });

            CloseCommand = new AsyncCommand(async () =>
            {
                await ExecuteAsBusy(async () => await NavigationService.GoBackAsync(), displayLoading: false);
            });
        }
    }
}

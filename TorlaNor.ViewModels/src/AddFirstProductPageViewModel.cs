/*
 * Backs the page that offers a first product: one command opens the shop web page and logs an
 * analytics event, one shows an info dialog about managing serials, and one navigates to serial
 * number entry. Each runs its work through the base class's ExecuteAsBusy, always passing false.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.ApplicationModel;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization;
using TorlaNor.Common.Constants;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels
{
    public partial class AddFirstProductPageViewModel : BaseViewModel
    {
        public AddFirstProductPageViewModel(IServiceProvider serviceProvider)
           : base(serviceProvider) { }

        [RelayCommand]
        async Task GoToShop()
        {
            await ExecuteAsBusy(() =>
            {
                Analytics.TrackEvent(TrackEventNames.NavigatedToShop);
                return Launcher.OpenAsync(new Uri($"http://{LocalizationResources.AppResources.WebPage}"));
            }, false);
        }

        [RelayCommand]
        async Task Info()
        {
            await ExecuteAsBusy(() =>
            {
                return DialogService.DisplayInfoMessage(LocalizationResources.AppResources.ManageSerialMenuItem, LocalizationResources.AppResources.ManageSerialInfo, false);
            }, false);
        }

        [RelayCommand]
        async Task AddChip()
        {
            await ExecuteAsBusy(() =>
            {
                return NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute);
            }, false);
        }
    }
}

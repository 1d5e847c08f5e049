/*
 * Tuning-app version of the car profile settings page view model. It shows the selected profile's
 * logo, product name, current module type and serial number, all filled in by LoadPageDataAsync
 * after the base class has loaded. ChangeDeviceCommand switches the module type and then reloads
 * the page. The inherited UpdateProductCommand either removes the registered product or opens
 * serial number entry. Both the command and the loader test registrations in the same order
 * (tuning, XLR, RX), so the first product that matches decides the outcome.
 */
using System;
using System.Threading.Tasks;
using TorlaNor.Common.Types;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.Constants;
using TorlaNor.Data.Abstractions.Data;
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.ViewModels.TuningPro
{
    public class CarProfileSettingsPageViewModel : ViewModels.CarProfileSettingsPageViewModel
    {
        /// <summary>
        /// Takes the module the user picked as its parameter and is assigned in the constructor.
        /// </summary>
        public IAsyncRelayCommand<CarProfileType> ChangeDeviceCommand { get; set; }

        private string _logoImageIdentifier;

        public string LogoImageIdentifier
        {
            get => _logoImageIdentifier;
            set => SetProperty(ref _logoImageIdentifier, value);
        }

        private string _productName;

        public string ProductName
        {
            get => _productName;
            set => SetProperty(ref _productName, value);
        }

        /// <summary>
        /// In this file only ChangeDeviceAsync changes this, and only to TuningBoxMk2 or
        /// TuningBoxMk3.
        /// </summary>
        private CarProfileType _currentModuleType;

        public CarProfileType CurrentModuleType
        {
            get => _currentModuleType;
            set => SetProperty(ref _currentModuleType, value);
        }

        private string _serialNumber;

        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        public CarProfileSettingsPageViewModel(ICarProfilesRepository carProfilesRepository, IServiceProvider serviceProvider)
            : base(carProfilesRepository, serviceProvider)
        {
            // The reload runs after the busy block has finished, outside ExecuteAsBusy. Picking
            // the module that is already current still triggers a reload, because
            // ChangeDeviceAsync just returns early.
            ChangeDeviceCommand = new AsyncRelayCommand<CarProfileType>(
                async selectedModule =>
                {
                    await ExecuteAsBusy(async () =>
                    {
                        await ChangeDeviceAsync(selectedModule);
                        return;
                    });

                    await LoadPageDataAsync();
                });

            // Assigns the inherited UpdateProductCommand. In demo mode it shows a warning and
            // returns before the repository is touched.
            UpdateProductCommand = new AsyncRelayCommand(
                async () => await ExecuteAsBusy(async () =>
                {
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(
                            TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("NotSupportedInDemoMode"),
                            TranslateManager.TranslateKey("CloseButton"));

                        return;
                    }

                    try
                    {
                        // If no car profile is selected, the command does nothing and shows no
                        // message.
                        if (UserSession.SelectedCarProfileId.HasValue)
                        {
                            var carProfile = await _carProfilesRepository.GetCarProfileByIdAsync(
                                UserSession.SelectedCarProfileId.Value,
                                true);

                            // Only the first registered product is passed to
                            // ExecuteProductRemoval, checked in the order tuning, then XLR, then
                            // RX. If the profile is null or has no registration, the user is sent
                            // to serial number entry instead.
                            if (carProfile != null && carProfile.IsTuningRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "tuning");
                            }
                            else if (carProfile != null && carProfile.IsXlrRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "xlr");
                            }
                            else if (carProfile != null && carProfile.IsRxRegistered())
                            {
                                await ExecuteProductRemoval(carProfile, "rx");
                            }
                            else
                            {
                                await NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute);
                            }
                        }
                    }
                    catch
                    {
                        // An exception from the lookup, the removal or the navigation shows this
                        // generic message and does not propagate.
                        await DialogService.DisplayMessage(
                            TranslateManager.TranslateKey("Warning"),
                            TranslateManager.TranslateKey("ErrorLoadingCarProfiles"),
                            TranslateManager.TranslateKey("OkMessage"));
                    }
                }));
        }

        /// <summary>
        /// Returns at once when the selection matches CurrentModuleType. Otherwise the handler
        /// delegate sets the type for Mk2 or Mk3. Any other value leaves the type unchanged, but
        /// the delegate still returns true.
        /// </summary>
        private async Task ChangeDeviceAsync(CarProfileType selectedDevice)
        {
            if (CurrentModuleType == selectedDevice)
            {
                return;
            }

            await ProcessingHandler(() =>
            {
                switch (selectedDevice)
                {
                    case CarProfileType.TuningBoxMk2:
                        CurrentModuleType = CarProfileType.TuningBoxMk2;

                        return Task.FromResult(true);

                    case CarProfileType.TuningBoxMk3:
                        CurrentModuleType = CarProfileType.TuningBoxMk3;

                        return Task.FromResult(true);
                }

                return Task.FromResult(true);
            });
        }

        /// <summary>
        /// The base load runs first, and then the display values are derived from
        /// SelectedCarProfile.
        /// </summary>
        protected override async Task LoadPageDataAsync()
        {
            await base.LoadPageDataAsync();

            try
            {
                CarProfileName = SelectedCarProfile?.ProfileName;
                // In demo mode the logo identifier is forced to null instead of being looked up.
                LogoImageIdentifier = UserSession.IsInDemoMode ? null :
                                          ViewModelUtils.TryGettingTitleImageIdentifier(UserSession, SelectedCarProfile);
                // A null car profile lookup result leaves ProductName null because of the
                // null-conditional access.
                ProductName = ViewModelUtils.GetDistributorInfoDataByCarProfile(SelectedCarProfile, null)?.ModuleName;

                // If the profile is null or has no registration, SerialNumber is not assigned and
                // keeps its previous value. An exception anywhere in this block is swallowed, so
                // properties that were already set keep their new values.
                if (SelectedCarProfile != null && SelectedCarProfile.IsTuningRegistered())
                {
                    SerialNumber = SerialNumberTuning;
                }
                else if (SelectedCarProfile != null && SelectedCarProfile.IsXlrRegistered())
                {
                    SerialNumber = SerialNumberXlr;
                }
                else if (SelectedCarProfile != null && SelectedCarProfile.IsRxRegistered())
                {
                    SerialNumber = SerialNumberRx;
                }
            }
            catch
            {
                // empty
            }
        }
    }
}

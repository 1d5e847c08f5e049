/*
 * Specialises the car profiles list. Selecting a profile navigates to serial number entry when a
 * product is being added to an existing profile, and otherwise to the profile settings page,
 * passing the profile id in both cases. Reloading fetches all profiles and sends the user to the
 * add-first-product route when there are none. Otherwise it repopulates RegisteredCarProfiles,
 * setting each profile's avatar path and reseller tag.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Bluetooth.Abstractions.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorlaNor.ViewModels.TuningPro;

public class CarProfilesPageViewModel : global::TorlaNor.ViewModels.CarProfilesPageViewModel
{
	private readonly ICarProfilesRepository _carProfileRepository;
	private readonly ILogger _logger;

	public CarProfilesPageViewModel(
		ICarProfilesRepository carProfilesRepository,
		IChipModuleManager chipModuleManager,
		ILogger logger,
		IServiceProvider serviceProvider)
		: base(carProfilesRepository, chipModuleManager, logger, serviceProvider)
	{
		_carProfileRepository = carProfilesRepository;
	}

    private IAsyncRelayCommand<ICarProfile> _carProfileSelectedCommand;
    /// <summary>
    /// Created on first access and then cached; the new modifier hides the base class member of the
    /// same name.
    /// </summary>
    public new IAsyncRelayCommand<ICarProfile> CarProfileSelectedCommand => _carProfileSelectedCommand ??=
        new AsyncRelayCommand<ICarProfile>(
        async selectedCarProfile =>
        {
            await ExecuteAsBusy(async () =>
            {
                await NavigationService.NavigateToAsync(
                    AddingProductToExistingCarProfile
                        ? NavigationRootRoutes.EnterSerialNumberRoute
                        : NavigationRoutes.SmartCarProfileSettingsRoute, new Dictionary<string, object>
                        {
                            { NavigationParameterKeys.SelectedCarProfileId, selectedCarProfile?.Id }
                        });
            });
        });

    protected override async Task ReloadRegisteredCarProfilesAsync()
	{
		try {			
			var registeredCarProfiles = await _carProfileRepository.GetAllProfilesAsync(true, true);
			// The list is cleared before the empty check, so when there are no profiles it is left
			// empty as the page navigates away.
			RegisteredCarProfiles.Clear();

			if (!registeredCarProfiles.Any())
			{
				await NavigationService.NavigateToAsync(NavigationRootRoutes.AddFirstProductRoute, null, true);
				return;
			}

			foreach (var carProfile in registeredCarProfiles)
			{
				var distributorInfoData = ViewModelUtils.GetDistributorInfoDataByCarProfile(carProfile, _logger);
				carProfile.Image = CarProfileAvatarManager.GetAvatarPath(carProfile.Id, "car_profile_avatar.png");
				// Tag holds the reseller id as text, or null when either the distributor info or
				// its reseller id is missing.
				carProfile.Tag = distributorInfoData?.ResellerId?.ToString();
				RegisteredCarProfiles.Add(carProfile);
			}
		}
		catch (Exception ex)
		{
			_logger?.LogError(ex, "Error executing ReloadRegisteredCarProfilesAsync");
		}
	}
}

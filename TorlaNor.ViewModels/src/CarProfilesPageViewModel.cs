/*
 * Shows the stored car profiles and lets the user open one, add a new one, or delete one.
 * ApplyQueryAttributes keeps the incoming query in _navigateParameters, and OnNavigatedTo reloads
 * the list and derives AddingProductToExistingCarProfile from those parameters. That flag decides
 * where a selection leads: serial number entry, to attach a product to the chosen profile, or that
 * profile's settings page. Deleting asks for confirmation, tries to disconnect the profile's
 * Bluetooth devices, deletes it and reloads. A reload that finds no profiles makes the
 * first-product page the new navigation root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels;

public partial class CarProfilesPageViewModel : BaseViewModel, INavigationAware, IQueryAttributable
{
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ILogger _logger;
    private IDictionary<string, object> _navigateParameters;

    /// <summary>
    /// Bound list that is refilled in place by ReloadRegisteredCarProfilesAsync rather than
    /// replaced.
    /// </summary>
    private ObservableCollection<ICarProfile> _registeredCarProfiles;

    public CarProfilesPageViewModel(
        ICarProfilesRepository carProfilesRepository, 
        IChipModuleManager chipModuleManager, 
        ILogger logger,
        IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _carProfilesRepository = carProfilesRepository;
        _chipModuleManager = chipModuleManager;
        _logger = logger;
        _registeredCarProfiles = new ObservableCollection<ICarProfile>();
    }

    public ObservableCollection<ICarProfile> RegisteredCarProfiles
    {
        get => _registeredCarProfiles;
        set => SetProperty(ref _registeredCarProfiles, value);
    }

    /// <summary>
    /// True when the query that opened the page carried the AddingProductToExistingCarProfile key;
    /// only the key's presence counts, not its value.
    /// </summary>
    private bool _addingProductToExistingCarProfile = false;

    public bool AddingProductToExistingCarProfile
    {
        get => _addingProductToExistingCarProfile;
        set => SetProperty(ref _addingProductToExistingCarProfile, value);
    }

    /// <summary>
    /// Disconnects each registered product by its Bluetooth address, in order, and never throws, so
    /// a delete can continue after a failed or slow disconnect.
    /// </summary>
    private async Task TryToDisconnectAllDevicesInCarProfileAsync(ICarProfile carProfile)
    {
        try
        {
            // A single token covers the whole loop, so the 10 000 ms is a budget for all devices
            // together, not for each one.
            using var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(10000);
            foreach (var registeredProduct in carProfile.RegisteredProducts)
            {
                await _chipModuleManager.DeviceDisconnectAsync(registeredProduct.BluetoothAddress, cancellationTokenSource.Token);
                // Once the budget has run out, this stops the loop, and the remaining devices are
                // skipped instead of attempted.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
            }
        }
        catch (Exception ex)
        {
            // Failures, including the cancellation above, are only logged; the caller cannot tell
            // whether any device stayed connected.
            _logger.LogError(ex, "Failing to disconnect devices on car profiles in TryToDisconnectAllDevicesInCarProfileAsync...");
        }
    }

    protected virtual async Task ReloadRegisteredCarProfilesAsync()
    {
        try
        {
            // Products are loaded as well, so each profile's registered products are available to
            // the bound items.
            var carProfiles = await _carProfilesRepository.GetAllProfilesAsync(loadProducts: true);

            // Cleared before the empty check, so no stale entries remain when the method navigates
            // away.
            RegisteredCarProfiles.Clear();

            if (!carProfiles.Any())
            {
                // With no profiles left, such as after deleting the last one, the first-product
                // page replaces the navigation stack.
                await NavigationService.NavigateToRootAsync("AddFirstProductPage", null);
                return;
            }

            foreach (var carProfile in carProfiles)
            {
                // Every profile gets an avatar path derived from its Id, with the bundled image as
                // fallback.
                carProfile.Image = CarProfileAvatarManager.GetAvatarPath(carProfile.Id, fallbackImage: "car_profile_avatar.png");
                RegisteredCarProfiles.Add(carProfile);
            }

        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed executing ReloadRegisteredCarProfilesAsync");
        }
    }

    [RelayCommand]
    private async Task CarProfileSelected(ICarProfile selectedCarProfile)
    {
        // The null-conditional makes this true when the command receives no profile; the user is
        // warned and the list is reloaded to resync the view.
        if (selectedCarProfile?.Id == null)
        {
            await DialogService.DisplayMessage(
                LocalizationResources.AppResources.Warning,
                LocalizationResources.AppResources.CarProfileMustBeSelected,
                LocalizationResources.AppResources.TryAgainButton);

            await ReloadRegisteredCarProfilesAsync();
            return;
        }

        await ExecuteAsBusy(async () =>
        {
            // Example: opened with the AddingProductToExistingCarProfile key, the selected Id goes
            // to serial number entry; opened without it, to the profile settings.
            var route = AddingProductToExistingCarProfile
                ? NavigationRootRoutes.EnterSerialNumberRoute
                : NavigationRoutes.SmartCarProfileSettingsRoute;

            await NavigationService.NavigateToAsync(route, new Dictionary<string, object>
            {
                { NavigationParameterKeys.SelectedCarProfileId, selectedCarProfile.Id }
            });
        });

    }

    [RelayCommand]
    private async Task AddNewCarProfile()
    {
        await ExecuteAsBusy(async () =>
        {
            await NavigationService.NavigateToModalAsync(ModalNavigationRoutes.CarProfileNewProductRoute);
        });
    }

    [RelayCommand]
    private async Task DeleteCarProfile(int selectedCarProfileId)
    {
        await ExecuteAsBusy(async () =>
        {
            // Demo mode blocks deletion before any confirmation is asked.
            if (UserSession.IsInDemoMode)
            {
                await DialogService.DisplayMessage(LocalizationResources.AppResources.Warning, LocalizationResources.AppResources.NotSupportedInDemoMode, LocalizationResources.AppResources.CloseButton);
                return;
            }

            var dialogResult = await DialogService.DisplayConfirmationMessage(
                LocalizationResources.AppResources.Delete,
                LocalizationResources.AppResources.DeleteProfileConfirmation);

            if (!dialogResult)
            {
                return;
            }

            // Loaded with products so their addresses can be disconnected; if the profile is not
            // found, the delete by id still runs.
            var selectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(selectedCarProfileId, loadProducts: true);
            if (selectedCarProfile != null)
            {
                await TryToDisconnectAllDevicesInCarProfileAsync(selectedCarProfile);
            }

            await _carProfilesRepository.DeleteCarProfileByIdAsync(selectedCarProfileId);

            // The reload navigates to the first-product page if this was the last profile.
            await ReloadRegisteredCarProfilesAsync();
        });
    }

    #region INavigationAware

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    /// <summary>
    /// async void, so this try/catch is the only place exceptions from the awaited calls are
    /// handled; the user sees an error dialog.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {            
        try
        {
            await ReloadRegisteredCarProfilesAsync();

            // Re-read from the stored query on each arrival, after the list has been reloaded.
            AddingProductToExistingCarProfile = _navigateParameters?.ContainsKey(NavigationParameterKeys.AddingProductToExistingCarProfile) ?? false;

        }
        catch
        {
            await DialogService.DisplayMessage(
                LocalizationResources.AppResources.Warning,
                LocalizationResources.AppResources.ErrorLoadingCarProfiles,
                LocalizationResources.AppResources.OkMessage);
        }
    }

    #endregion

    #region IQueryAttributable

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Stored so that OnNavigatedTo can evaluate the same parameters again later.
        _navigateParameters = query;
        AddingProductToExistingCarProfile = _navigateParameters?.ContainsKey(NavigationParameterKeys.AddingProductToExistingCarProfile) ?? false;
    }

    #endregion

}

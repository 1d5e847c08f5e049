/*
 * Lets the user pick which car profile becomes the active one, then leads to the matching drive
 * settings page. ApplyQueryAttributes sets _isAppBooting when the query carries the IsStartup key.
 * OnNavigatedTo reads that flag: at startup it sets the active profile id to -1, then it reloads
 * the list. On selection the chosen profile is made active, and at startup the app waits for
 * Bluetooth and, for a profile with tuning, runs the car update check behind a progress dialog.
 * The style and the target route then both follow the profile's HasRx flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.ViewModels.Shared;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels;

public partial class CarProfilesSelectionPageViewModel : BaseViewModel, INavigationAware, IQueryAttributable
{
    private readonly IStyleManager _styleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly ISystemBluetoothService _systemBluetoothService;
    private readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ICarConfigUpgradeFacade _carConfigUpgradeFacade;
    private readonly IDialogService _dialogService;
    private readonly ILogger _logger;
    /// <summary>
    /// Set only from the IsStartup query key; read both on arrival and on selection.
    /// </summary>
    private bool _isAppBooting;

    public CarProfilesSelectionPageViewModel(
        IStyleManager styleManager,
        ICarProfilesRepository carProfilesRepository,
        ISystemBluetoothService systemBluetoothService,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IChipModuleManager chipModuleManager,
        ICarConfigUpgradeFacade carConfigUpgradeFacade,
        IDialogService dialogService,
        IServiceProvider serviceProvider,
        ILogger logger)
        : base(serviceProvider)
    {
        _styleManager = styleManager;
        _carProfilesRepository = carProfilesRepository;
        _systemBluetoothService = systemBluetoothService;
        _torlaNorSettingsFacade = torlaNorSettingsFacade;
        _chipModuleManager = chipModuleManager;
        _carConfigUpgradeFacade = carConfigUpgradeFacade;
        _dialogService = dialogService;
        _logger = logger;
        _registeredCarProfiles = new ObservableCollection<ICarProfile>();
    }

    private ObservableCollection<ICarProfile> _registeredCarProfiles;
    public ObservableCollection<ICarProfile> RegisteredCarProfiles
    {
        get => _registeredCarProfiles;
        set => SetProperty(ref _registeredCarProfiles, value);
    }

    /// <summary>
    /// Has no try/catch of its own; errors reach OnNavigatedTo, which shows the loading error
    /// dialog.
    /// </summary>
    protected virtual async Task ReloadRegisteredCarProfilesAsync()
    {
        var carProfiles = await _carProfilesRepository.GetAllProfilesAsync(loadProducts: true);

        RegisteredCarProfiles.Clear();

        if (!carProfiles.Any())
        {
            // Unlike CarProfilesPageViewModel, this pushes the first-product route instead of
            // replacing the root.
            await NavigationService.NavigateToAsync(NavigationRootRoutes.AddFirstProductRoute, null);
            return;
        }

        foreach (var carProfile in carProfiles)
        {
            carProfile.Image = CarProfileAvatarManager.GetAvatarPath(carProfile.Id, fallbackImage: "car_profile_avatar.png");
            RegisteredCarProfiles.Add(carProfile);
        }
    }

    [RelayCommand]
    private async Task CarProfileSelected(ICarProfile selectedCarProfile)
    {
        await ExecuteAsBusy(async () =>
        {
            // Set first, so the following GetActiveCarProfileAsync returns the chosen profile with
            // its products.
            await _carProfilesRepository.SetActiveCarProfileAsync(selectedCarProfile.Id);

            if (_isAppBooting)
            {
                // The update check goes through _chipModuleManager, so at startup Bluetooth must
                // be ready first.
                await _systemBluetoothService.WaitForBluetoothAsync();
                var activeProfile = await _carProfilesRepository.GetActiveCarProfileAsync(loadProducts: true);
                // The comparison with true also covers a null active profile, which skips the
                // check.
                if (activeProfile?.HasTuning == true)
                {
                    // IDialogService extends IProgressDialogService, so the cast always holds.
                    await ((IProgressDialogService)DialogService).ShowProgressDialogAsync(0.2, LocalizationResources.AppResources.StartCheckingForNewUpdates, LocalizationResources.AppResources.StartCheckingForNewUpdates, false);
                    await CarUpdateUploadFacade.CheckAndTryCarUpdateAsync(
                        activeProfile.RegisteredTuningProduct,
                        _torlaNorSettingsFacade,
                        _chipModuleManager,
                        _carConfigUpgradeFacade,
                        _dialogService,
                        _logger);
                }
            }

            // One flag picks both the style and the route: HasRx gives "rxstyle" with
            // RxDriveSettingsRoute, otherwise "default" with DriveSettingsRoute.
            _styleManager.ApplyStyle(selectedCarProfile.HasRx ? "rxstyle" : "default");

            await NavigationService.NavigateToAsync(
                selectedCarProfile.HasRx ? NavigationRootRoutes.RxDriveSettingsRoute : NavigationRootRoutes.DriveSettingsRoute);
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

    #region INavigationAware

    public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
    {
    }

    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {            
        try
        {
            if (_isAppBooting)
            {
                // Runs only when reached at startup, before the list is shown; a later selection
                // replaces the -1 with the chosen id.
                await _carProfilesRepository.SetActiveCarProfileAsync(-1);
            }

            await ReloadRegisteredCarProfilesAsync();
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
        // A null query or one without the key gives false, so later visits without IsStartup skip
        // the startup steps.
        _isAppBooting = query?.ContainsKey(NavigationParameterKeys.IsStartup) ?? false;
    }

    #endregion

}

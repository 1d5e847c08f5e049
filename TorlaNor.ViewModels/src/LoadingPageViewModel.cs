/*
 * Chooses the app's first real page when the loading page appears. On arrival it asks for
 * Bluetooth permissions on Android and then picks a route in a fixed order. A persisted OBD flow
 * resumes at step two, and a missing repository leads to adding a first product. Two or more car
 * profiles open profile selection. One profile waits for Bluetooth, may apply a car update, and
 * then opens drive settings. No profile, or any failure, leads to serial number entry. Leaving the
 * page reapplies the current app theme through the theme adapter.
 */
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Session;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Abstractions.FileStorage;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;
using TorlaNor.ViewModels.Shared;
using NavigationRootRoutes = TorlaNor.Common.Constants.NavigationRootRoutes;

namespace TorlaNor.ViewModels;
public class LoadingPageViewModel : INavigationAware {

    private readonly IObjectStorageService? _objectStorageService;
    private readonly IUserSession _userSession;
    private readonly IObdErrorStorage _obdErrorStorage;
    private readonly INavigationService _navigationService;
    private readonly ICarProfilesRepository? carProfilesRepository;
    private readonly ISystemBluetoothService systemBluetoothService;
    private readonly ITorlaNorSettingsFacade? torlaNorSettingsFacade;
    private readonly IChipModuleManager? chipModuleManager;
    private readonly ICarConfigUpgradeFacade? carConfigUpgradeFacade;
    private readonly IDialogService? dialogService;
    private readonly IThemeAdapterService? themeAdapterService;
    private readonly IPermissionService? _permissionService;
    private readonly ILogger? logger;

    public LoadingPageViewModel(
        IObjectStorageService objectStorageService,
        IUserSession userSession,
        IObdErrorStorage obdErrorStorage,
        INavigationService navigationService,
        ICarProfilesRepository carProfilesRepository,
        ISystemBluetoothService systemBluetoothService,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IChipModuleManager chipModuleManager,
        ICarConfigUpgradeFacade carConfigUpgradeFacade,
        IDialogService dialogService,
        IThemeAdapterService themeAdapterService,
        IPermissionService permissionService,
        ILogger? logger
        ) {

        _objectStorageService = objectStorageService;
        _userSession = userSession;
        _obdErrorStorage = obdErrorStorage;
        _navigationService = navigationService;
        this.carProfilesRepository = carProfilesRepository;
        this.systemBluetoothService = systemBluetoothService;
        this.torlaNorSettingsFacade = torlaNorSettingsFacade;
        this.chipModuleManager = chipModuleManager;
        this.carConfigUpgradeFacade = carConfigUpgradeFacade;
        this.dialogService = dialogService;
        this.themeAdapterService = themeAdapterService;
        this._permissionService = permissionService;
        this.logger = logger;
    }

    /// <summary>
    /// Dark and Light each map to their own adapter call, and any other UserAppTheme value,
    /// including Unspecified, maps to SetUnspecifiedTheme. Nothing happens when no adapter was
    /// injected.
    /// </summary>
    public void OnNavigatedFrom(NavigatedFromEventArgs parameters) {
        if (themeAdapterService is not null) {
            if (Application.Current!.UserAppTheme == AppTheme.Dark)
                themeAdapterService.SetDarkTheme();
            else if (Application.Current.UserAppTheme == AppTheme.Light)
                themeAdapterService.SetLightTheme();
            else
                themeAdapterService.SetUnspecifiedTheme();
        }
    }

    /// <summary>
    /// Only Android requests the BLE permissions. Any result other than Granted shows a
    /// nearby-devices warning, but startup still continues. Every exception is swallowed, including
    /// one from a null permission or dialog service, so permission trouble never blocks navigation.
    /// </summary>
    private async Task CheckBlePermissions() {
        try {
            if (DeviceInfo.Platform == DevicePlatform.Android) {
                var permission = await _permissionService!.RequestBlePermissionsAsync();

                if (permission != PermissionStatus.Granted) {
                    await dialogService!.DisplayMessage(
                        AppResources.Warning,
                        AppResources.PermissionNearByDevicesMessage,
                        AppResources.CloseButton);
                }
            }
        } catch { }
    }

    /// <summary>
    /// The order of the checks sets their priority: an interrupted OBD flow beats everything, then
    /// the profile count, then whether any single profile exists. Each branch ends in exactly one
    /// navigation.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters) {
        logger?.LogInformation($"{Environment.NewLine}**************************************{Environment.NewLine} App is starting...{Environment.NewLine}**************************************{Environment.NewLine}");

        await CheckBlePermissions();

        try {
            // RESTORE OBD PROCESS, if any
            if (ObdFlowPersistenceExist()) {
                await _navigationService.NavigateToAsync(NavigationRootRoutes.ObdStepTwoRoute);
                return; // WorkFlow Interrupted ! (Resume from here - OBD)
            }

            if (carProfilesRepository is not null) {
                await carProfilesRepository.InitAsync(); // init and check if we have cars in garage
            } else {
                await _navigationService.NavigateToAsync(NavigationRootRoutes.AddFirstProductRoute);
                return;
            }

            // has more than one profile, ask for selection
            if ((await carProfilesRepository.GetAllProfilesAsync(false, true)).Count > 1) {
                var navigationParameters = new Dictionary<string, object?>() {
                    { NavigationParameterKeys.IsStartup, null },
                };

                await _navigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesSelection, navigationParameters);
                return;
            }

            // Reached only with at most one profile.
            if (await carProfilesRepository.HasCarProfileAsync()) {

                // Bluetooth is awaited before any car update is attempted and before navigating to
                // drive settings.
                await systemBluetoothService.WaitForBluetoothAsync(); // Check if bluetooth is ON

                var activeCarProfile = await carProfilesRepository.GetActiveCarProfileAsync();
                // Comparing with true makes a null active profile skip the update. In the same
                // way, a null profile or a HasRx of false selects the plain drive settings route.
                if (activeCarProfile?.HasTuning == true) {
                    await CarUpdateUploadFacade.CheckAndTryCarUpdateAsync(
                        activeCarProfile.RegisteredTuningProduct,
                        torlaNorSettingsFacade, chipModuleManager, carConfigUpgradeFacade, dialogService, logger
                        );
                }

                // navigate to the drive settings matching whether there is rx or not
                await _navigationService.NavigateToAsync(activeCarProfile?.HasRx == true
                    ? NavigationRootRoutes.RxDriveSettingsRoute
                    : NavigationRootRoutes.DriveSettingsRoute);
            } else {
                await NavigateToEnterSerialNumber();
                return;
            }

        } catch (Exception ex) {
            Crashes.TrackError(ex);

            await NavigateToEnterSerialNumber();
            return;

        }
    }

    /// <summary>
    /// A granted camera permission sends the user to barcode scanning. Otherwise the serial number
    /// is typed in by hand.
    /// </summary>
    private async Task NavigateToEnterSerialNumber() {
        if (await Utils.CheckPermissions(new Permissions.Camera())) {
            await _navigationService.NavigateToAsync(NavigationRootRoutes.ScanBarCodeRoute);
        } else {
            await _navigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute);
        }

    }

    /// <summary>
    /// Returns true only when a cached OBD flow object is found, after copying its serial number
    /// and its three error fields into the shared session and error storage. A read error,
    /// including one from a missing storage service, is logged and treated as no cache.
    /// </summary>
    private bool ObdFlowPersistenceExist() {
        try {
            ObdFlowDataCache? obdFlowDataCache = _objectStorageService!.GetPersistedObject<ObdFlowDataCache>(CacheFileNames.Obd2FlowCacheFile);
            if (obdFlowDataCache is not null) {
                _userSession.EnteredSerialNumber = obdFlowDataCache.SerialNumber;
                _obdErrorStorage.NoOfErrors = obdFlowDataCache.ObdErrorStorage.NoOfErrors;
                _obdErrorStorage.PermanentErrors = obdFlowDataCache.ObdErrorStorage.PermanentErrors;
                _obdErrorStorage.PendingErrors = obdFlowDataCache.ObdErrorStorage.PendingErrors;
                return true;
            }
        } catch (Exception ex) {
            logger?.LogError(ex, "Exception executing ObdFlowPersistenceExist");
            return false;
        }
        return false;
    }
}

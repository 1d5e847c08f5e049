/*
 * Registers a new product from a serial number that the user types or scans, or hands that serial
 * back to a car-profile settings page that asked for it. Next either returns the serial to that
 * page or runs StartConnectingAsync. That flow validates the serial and checks prerequisites,
 * fetches car and config data from backend V1 or V2, scans for and connects to a Bluetooth module,
 * uploads the config, stores a car profile locally, sets an initial sport mode and then navigates
 * on. The navigation-parameter dictionary received in ApplyQueryAttributes is shared state: most
 * steps read it and several rewrite it. UserSession keeps the entered serial and MAC across page
 * visits, and many methods advance the shared DialogService progress bar in small steps.
 */
#nullable enable
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Gui;
using System.Diagnostics.CodeAnalysis;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common.Constants;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using TorlaNor.ViewModels.Shared;
using TorlaNor.Abstractions.Location;
using TorlaNor.Abstractions.Network;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.System;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.FileStorage;
using TorlaNor.Models;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.BackendClient.V2;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Data.BackendClient.Helpers;
using TorlaNor.Data.BackendClient;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using BaseViewModel = TorlaNor.ViewModels.BaseViewModel;

namespace TorlaNor.ViewModels
{
    public partial class EnterSerialPageViewModel : BaseViewModel, INavigationAware, IQueryAttributable
    {
        #region field members

        private readonly IBackendDataService _backendDataService;
        private readonly IBackendDataServiceV2 _backendDataServiceV2;
        private readonly IBluetoothCheckService _bluetoothCheckService;
        private readonly ICarConfigUploader _carConfigUploader;
        private readonly IFlashlightService _flashlightService;
        private readonly ILocationService _locationService;
        private readonly INetworkService _networkService;
        private readonly IObjectStorageService _objectStorageService;
        protected readonly ICarProfilesRepository CarProfilesRepository;
        protected readonly IChipModuleManager ChipModuleManager;
        protected readonly IPinContainer PinContainer;
        protected readonly ISerialNumberValidatorService SerialNumberValidatorService;
        protected readonly IPermissionService PermissionService;
        private readonly ITorlaNorManualUrlService _torlaNorManualUrlService;

        protected readonly ILogger? _logger;
        private readonly IBluetoothAddressResolveService _bluetoothAddressResolveService;
        private readonly IConnectingDevicePersistanceService _connectingDevicePersistanceService;
        /// <summary>
        /// Set when the page is reached with the ObdCheckFinished key, so NavigateToObdAsync lets
        /// the restarted flow continue instead of sending the user back to the OBD presentation
        /// page.
        /// </summary>
        private bool _obdCheckAlreadyExecuted;
        /// <summary>
        /// Used both as the scan token lifetime in ConnectToFirstTorlaNorDeviceAsync and to size
        /// the progress step: 0.3 / 30 = 0.01 per second, so a full scan adds 30% to the bar.
        /// </summary>
        private int _scanTimeoutSeconds = 30;
        /// <summary>
        /// True while OnNavigatedTo restores values from UserSession, so the SerialNumber change
        /// handler does not wipe the stored MAC address during that restore.
        /// </summary>
        private bool _isPageLoading;
        /// <summary>
        /// Holds the same dictionary instance that was passed to ApplyQueryAttributes.
        /// GetNavigationParameters and WasSerialNumberRequestedFromCarProfile add keys to it in
        /// place. It is reset to null after a registration completes.
        /// </summary>
        private IDictionary<string, object> _navigateParameters;

        #endregion

        #region BINDABLE PROPERTIES

        /// <summary>
        /// Edits made by the user are mirrored into UserSession by the PropertyChanged handler in
        /// the constructor.
        /// </summary>
        [ObservableProperty]
        private string _serialNumber;

        /// <summary>
        /// Copied into the stored product record, and cleared whenever the user edits the serial
        /// number.
        /// </summary>
        [ObservableProperty]
        private string _macAddress;

        /// <summary>
        /// Reflects the torch state that the service confirmed; SwitchFlashlight changes it only
        /// when the service call returns true.
        /// </summary>
        [ObservableProperty]
        private bool _flashlightOn;
        #endregion

        #region .ctor

        public EnterSerialPageViewModel(
            ICarConfigUploader carConfigUploader,
            INetworkService networkService,
            IBackendDataService backendDataService,
            ICarProfilesRepository carProfilesRepository,
            ISerialNumberValidatorService serialNumberValidatorService,
            IFlashlightService flashlightService,
            IChipModuleManager chipModuleManager,
            IObjectStorageService objectStorageService,
            IPinContainer pinContainer,
            ILocationService locationService,
            IBluetoothCheckService bluetoothCheckService,
            IPermissionService permissionService,
            IBackendDataServiceV2 backendDataServiceV2,
            ITorlaNorManualUrlService torlaNorManualUrlService,
            ILogger? logger,
            IServiceProvider serviceProvider,
            IBluetoothAddressResolveService bluetoothAddressResolveService,
            IConnectingDevicePersistanceService connectingDevicePersistanceService)
            : base(serviceProvider)
        {
            _carConfigUploader = carConfigUploader;
            _backendDataService = backendDataService;
            _networkService = networkService;
            CarProfilesRepository = carProfilesRepository;
            _flashlightService = flashlightService;
            _locationService = locationService;
            SerialNumberValidatorService = serialNumberValidatorService;
            _objectStorageService = objectStorageService;
            ChipModuleManager = chipModuleManager;
            PinContainer = pinContainer;
            _bluetoothCheckService = bluetoothCheckService;
            PermissionService = permissionService;
            _backendDataServiceV2 = backendDataServiceV2;
            _torlaNorManualUrlService = torlaNorManualUrlService;
            _logger = logger;
            _bluetoothAddressResolveService = bluetoothAddressResolveService;
            _connectingDevicePersistanceService = connectingDevicePersistanceService;

            // When the user edits the serial outside page loading, the new serial is saved to the
            // session and the MAC is cleared both here and in the session, because the MAC
            // belonged to the previous serial. Setting MacAddress raises PropertyChanged for
            // MacAddress, not SerialNumber, so the handler does not re-enter itself.
            PropertyChanged += (_, eventArgs) =>
            {
                if (eventArgs.PropertyName == nameof(SerialNumber) && !_isPageLoading)
                {
                    UserSession.EnteredSerialNumber = SerialNumber;
                    MacAddress = UserSession.EnteredMacAddress = string.Empty;
                }
            };
        }

        #endregion

        #region RELAY COMMANDS

        /// <summary>
        /// A serial that a car-profile page asked for is returned to that page; otherwise the full
        /// registration flow runs.
        /// </summary>
        [RelayCommand]
        private async Task Next()
        {
            if (await WasSerialNumberRequestedFromCarProfile())
                return;
            
            await RegisterNewDeviceAsync();
        }

        [RelayCommand]
        private async Task GoToInfoPage()
        {
            await ExecuteAsBusy(async () =>
            {
                await NavigationService.NavigateToModalAsync(ModalNavigationRoutes.SerialNumberInfoRoute, null);
            });
        }

        /// <summary>
        /// Camera permission is checked before navigating to the scanner; when it is denied, a
        /// message is shown and the page stays put. Any exception from the check or the navigation
        /// is shown as a camera error dialog.
        /// </summary>
        [RelayCommand]
        private async Task ScanBarCode()
        {
            await ExecuteAsBusy(async () =>
            {
                try
                {
                    if (!await TorlaNor.Common.Maui.Services.Utils.CheckPermissions(new Permissions.Camera()))
                    {
                        await DialogService.DisplayMessage(AppResources.TitlePermissions, 
                            AppResources.CameraMustGranted,
                            AppResources.TryAgainButton,
                            false);
                        return;
                    }
                    // The parameters passed on carry the existing keys plus the current flashlight
                    // state, so the scanner page can keep the torch as it is.
                    await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute,
                        NavigationService, GetNavigationParameters());
                }
                catch
                {
                    await DialogService.DisplayMessage(AppResources.InfoPageTitle,
                        AppResources.CameraGrantedError,
                        AppResources.TryAgainButton,
                        false);
                }
            });
        }

        [RelayCommand]
        private async Task SwitchFlashlight()
        {
            await ExecuteAsBusy(async () =>
            {
                // The flag flips only when the service reports success, so a failed toggle leaves
                // FlashlightOn matching the real torch state.
                if (FlashlightOn)
                {
                    var flashlightTurnedOff = await _flashlightService.TurnOffFlashlightAsync();
                    if (flashlightTurnedOff)
                    {
                        FlashlightOn = false;
                    }
                }
                else
                {
                    if (await _flashlightService.TurnOnFlashlightAsync())
                    {
                        FlashlightOn = true;
                    }
                }
            });
        }

        #endregion

        #region PUBOLIC METHODS

        /// <summary>
        /// Left empty; INavigationAware requires it.
        /// </summary>
        public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
        {

        }

        /// <summary>
        /// Being async void, this cannot be awaited by the caller, so every exception is caught and
        /// logged here. The serial and MAC are restored from UserSession while _isPageLoading is
        /// set, so the change handler keeps the MAC.
        /// </summary>
        public async void OnNavigatedTo(NavigatedToEventArgs parameters)
        {
            try
            {
                _isPageLoading = true;
                SerialNumber = UserSession.EnteredSerialNumber;
                MacAddress = UserSession.EnteredMacAddress;
                
                // Returning from the OBD check restarts registration after a one-second pause; the
                // flag makes NavigateToObdAsync skip the redirect this time.
                if (_navigateParameters?.ContainsKey(NavigationParameterKeys.ObdCheckFinished) == true)
                {
                    _obdCheckAlreadyExecuted = true;
                    await Task.Delay(1000);
                    await RegisterNewDeviceAsync();
                }
                // Applies the torch state requested by the Flashlight navigation parameter.
                HandleFlashLight();
                
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at OnNavigatedTo.");
            }
            finally
            {
                // Reset even after a failure, so later user edits to the serial are mirrored into
                // the session again.
                _isPageLoading = false;
            }
        }
        
        /// <summary>
        /// Stores the reference itself, so keys that later methods add or remove change this same
        /// dictionary.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            _navigateParameters = query;
        }
        
        #endregion
        
        #region PROTECTED METHODS
        
        /// <summary>
        /// Creates the dictionary when none was received. The old Flashlight key is removed first
        /// because Add on a dictionary throws when the key already exists. The returned object is
        /// the shared field, not a copy.
        /// </summary>
        protected IDictionary<string, object> GetNavigationParameters()
        {
            _navigateParameters ??= new Dictionary<string, object>();
            if (_navigateParameters.ContainsKey(NavigationParameterKeys.Flashlight))
                _navigateParameters.Remove(NavigationParameterKeys.Flashlight);
            _navigateParameters.Add(new KeyValuePair<string, object>(NavigationParameterKeys.Flashlight,
                FlashlightOn
                    ? NavigationParameterValues.FlashLightOn
                    : NavigationParameterValues.FlashLightOff));
            return _navigateParameters;
        }

        /// <summary>
        /// The main registration flow. An OBD dongle serial is passed on to profile settings.
        /// Tuning chips and V2 modules fetch backend data, connect and upload a config. Other
        /// serials (V1 XLR) only connect. All paths that reach the end store a profile, set the
        /// sport mode and navigate. The outer finally closes the progress dialog with true in every
        /// case.
        /// </summary>
        protected virtual async Task StartConnectingAsync()
        {
            try
            {
                // The exception is kept and handled after the inner try, where it is logged, the
                // progress dialog is closed with false and a generic error message is shown.
                Exception? errorOccurred = null;
                try
                {
                    // An OBD dongle is not connected here. It is accepted only when a car profile
                    // was preselected, in which case its serial goes to profile settings. Either
                    // way this flow returns.
                    if (SerialNumberValidatorService.IsValidObdDongleSerialNumber(SerialNumber))
                    {
                        var existingCarProfileSelection = ExistingCarProfileSelection;
                        if (existingCarProfileSelection != null)
                        {
                            await HandleObdDongle();
                        }
                        else
                        {
                            await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddOBDorControllerWarning,
                                AppResources.TryAgainButton,
                                false);
                        }

                        return;
                    }
                    // Both the type of this result (tuning or XLR) and its ModuleGeneration drive
                    // everything below: the backend version, scan names, device slot, config
                    // upload and the target page.
                    var serialNumberValidationResult = SerialNumberValidatorService.CheckTorlaNorSerialNumber(SerialNumber);

                    // Each check shows its own dialog before returning false, so nothing more is
                    // shown here.
                    if (!await CheckAllConnectionPrerequisitesAsync(serialNumberValidationResult)) return;
                    // Drops the connections to the products of every stored profile before
                    // scanning for the new module.
                    await TryDisconnectAllDevices();
                    // Starts as an empty CarData, so the V1 XLR branch, which never queries the
                    // backend, still has a non-null object to store.
                    ICarData? carData = new CarData();
                    // Default presets. GTS and Black chips switch to the power presets below, and
                    // a device named "rc rx" later gets the Rx presets.
                    var mappingPresets = new CarMappingData()
                    {
                        Eco = TuningConstants.InitialEcoMode,
                        Sport = TuningConstants.InitialSportMode,
                        Race = TuningConstants.InitialRaceMode,
                    };
                    var tuningResult = serialNumberValidationResult as TuningSerialNumberValidationResult;
                    // Any tuning chip and any V2 module (including V2 XLR) goes through the
                    // backend. A V1 result here is therefore always a tuning result, because V1
                    // non-tuning serials take the else branch.
                    if (tuningResult != null ||
                        serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.V2)
                    {
                        if (tuningResult?.TuningModuleType == TuningModuleType.GTS || tuningResult?.TuningModuleType == TuningModuleType.Black)
                        {
                            mappingPresets.Eco = TuningConstants.InitialEcoPowerMode;
                            mappingPresets.Sport = TuningConstants.InitialSportPowerMode;
                            mappingPresets.Race = TuningConstants.InitialRacePowerMode;
                        }
                        // Null here means the generation matched neither V1 nor V2.
                        var carDataRequestResult = await GetCarDataFromBackendAsync(serialNumberValidationResult);

                        if (carDataRequestResult == null)
                        {
                            await DialogService.DisplayMessage(AppResources.Warning,
                                AppResources.NoCarInRCSystem,
                                AppResources.TryAgainButton,
                                false);

                            // After the warning, the user is sent back to the barcode scanner with
                            // the current parameters, including the flashlight state.
                            await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute,
                                NavigationService, GetNavigationParameters());

                            return;
                        }
                        // Item2 is the V2 API token (empty for V1). It is passed to
                        // GetCarConfigDataAsync below.
                        carData = carDataRequestResult.Item1;
                            
                        // The manual URL is computed once and used for both the OBD page and the
                        // installation dialog.
                        var url = _torlaNorManualUrlService.GetManualUrl(carData, SerialNumber);
                        // For a tuning chip on an OBD car the flow stops here and opens the OBD
                        // presentation. When the user comes back with ObdCheckFinished,
                        // OnNavigatedTo restarts the flow and this step passes.
                        if (await NavigateToObdAsync(carData, serialNumberValidationResult, url))
                            return;
                        
                        // Returns false when the popup or its view model cannot be resolved, or
                        // when the dialog's result is false.
                        if (!await ShowInstallationAndManualMessageAsync(url))
                            return;
                        
                        if (!await DialogService.DisplayCustomConfirmationMessage("ConnectionReadyPage",
                                "", "", "Ok", false, false))
                            return;

                        // The bar starts at 0 and later steps add to it: 0.05 for scanning, 0.05
                        // for connecting, up to 0.3 during the scan, 0.05 before the upload, up to
                        // 0.5 for the upload and 0.05 for storing. It is then forced to 0.95 and
                        // 1.
                        await DialogService.ShowProgressDialogAsync(0, AppResources.StartRegisteringProduct, "", false);
                        await Task.Delay(500);
                        // Passing carData lets the XLR scan narrow its discovery names by
                        // GpGroupId.
                        await ConnectToFirstTorlaNorDeviceAsync(serialNumberValidationResult, carData);

                        // In this branch a V1 result is always a tuning chip, so the tuning slot
                        // is the one to verify.
                        if (serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.V1)
                        {
                            if (ChipModuleManager.TuningBluetoothDevice == null ||
                                ChipModuleManager.TuningBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected)
                            {
                                await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle,
                                    AppResources.ConnectionFailed, AppResources.TryAgainButton,
                                    true);
                                return;
                            }
                        } 
                        else if (serialNumberValidationResult is TuningSerialNumberValidationResult)
                        {
                            if (ChipModuleManager.TuningBluetoothDevice == null ||
                                ChipModuleManager.TuningBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected
                                )
                            {
                                await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle,
                                    AppResources.ConnectionFailed, AppResources.TryAgainButton,
                                    true);
                                return;
                            }
                        }
                        else if (serialNumberValidationResult is XlrSerialNumberValidationResult)
                        {
                            if (ChipModuleManager.XlrBluetoothDevice == null ||
                                ChipModuleManager.XlrBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected)
                            {
                                await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle,
                                    AppResources.ConnectionFailed, AppResources.TryAgainButton,
                                    true);
                                return;
                            }
                        }
                        
                        // Only tuning chips receive a config file; V2 XLR modules skip the
                        // download and upload.
                        if (serialNumberValidationResult is not XlrSerialNumberValidationResult)
                        {
                            // Item1 is false when there is no car data, the backend returned no
                            // software data, or the request threw.
                            var carSoftwareDataRequestTask = await GetCarConfigDataAsync(carData, SerialNumber, carDataRequestResult.Item2, serialNumberValidationResult);
                            if (!carSoftwareDataRequestTask.Item1)
                            {
                                await DialogService.DisplayMessage(AppResources.Warning, AppResources.CarConfigFileNA,
                                    AppResources.TryAgainButton,
                                    true);
                                return;
                            }
                            var carSoftwareData = carSoftwareDataRequestTask.Item2;

                            DialogService.LoaderMessage = AppResources.UploadingNewConfigFile;
                            DialogService.Progress += 0.05;
                            await Task.Delay(500);
                            // Each reported value p sets the bar to its start value plus p × 0.5.
                            // For example, a start of 0.45 and p = 0.6 gives 0.75.
                            var configUploadProgress = new Progress<double>();
                            var initialDialogProgress = DialogService.Progress;
                            configUploadProgress.ProgressChanged += (_, args) =>
                            {
                                DialogService.Progress = initialDialogProgress + args * 0.5;
                            };
                            
                            if (!await SendConfigFileAsync(carSoftwareData, serialNumberValidationResult, configUploadProgress))
                            {
                                await DialogService.DisplayMessage(AppResources.Warning,
                                    AppResources.ConfigUploadFailed,
                                    AppResources.TryAgainButton,
                                    true);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // V1 XLR path: there is no backend data, so carData stays empty and both
                        // XLR discovery names are scanned.
                        await DialogService.ShowProgressDialogAsync(0, AppResources.StartRegisteringProduct, "", false);
                        await ConnectToFirstTorlaNorDeviceAsync(serialNumberValidationResult);

                        if (ChipModuleManager.XlrBluetoothDevice == null ||
                            ChipModuleManager.XlrBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected
                            )
                        {
                            await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle,
                                AppResources.ConnectionFailed, AppResources.TryAgainButton,
                                true);
                            return;
                        }
                    }
                    
                    // Clears the cached OBD2 flow file once a module is connected.
                    _objectStorageService.DeletePersistStorage(CacheFileNames.Obd2FlowCacheFile);
                    DialogService.LoaderMessage = AppResources.StoringCarData;
                    DialogService.Progress += 0.05;
                    await Task.Delay(500);
                    
                    // Every branch above returned unless this slot held a connected device, and
                    // the null-forgiving operators rely on those checks.
                    IBaseBluetoothDevice connectionDevice = serialNumberValidationResult is TuningSerialNumberValidationResult ? ChipModuleManager.TuningBluetoothDevice! : ChipModuleManager.XlrBluetoothDevice!;
                    
                    // Matching is case-insensitive on the device name, and these presets override
                    // any set earlier.
                    if (connectionDevice.Device.Name.ToLower() == "rc rx" && mappingPresets != null)
                    {
                        mappingPresets.Eco = TuningConstants.RxEcoMode;
                        mappingPresets.Sport = TuningConstants.RxSportMode;
                        mappingPresets.Race = TuningConstants.RxRaceMode;
                    }
                    
                    // A false result covers both a failed repository write and an exception inside
                    // the method.
                    var storedNewProduct = await StoreNewProductToLocalStorageAsync(connectionDevice, carData, serialNumberValidationResult, mappingPresets);
                    if (!storedNewProduct)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning,
                            AppResources.CarDataNotStored,
                            AppResources.TryAgainButton,
                            true);
                        return;
                    }

                    // Removes the record written by ConnectToFirstTorlaNorDeviceAsync, so a later
                    // registration of this serial scans afresh instead of reusing it.
                    await _connectingDevicePersistanceService.RemoveConnectedDeviceInfoAsync(SerialNumber);
                    
                    DialogService.LoaderMessage = AppResources.SettingInitialSportMode;
                    DialogService.Progress = 0.95;
                    
                    await Task.Delay(500);
                    
                    // Only the Sport mode is written, with the sport preset; a null preset object
                    // falls back to the initial sport value.
                    await SetInitialDrivingModesAsync(
                        (ICommonChipApi)connectionDevice, serialNumberValidationResult is TuningSerialNumberValidationResult, mappingPresets?.Sport ?? TuningConstants.InitialSportMode);

                    DialogService.Progress = 1;

                    await Task.Delay(1000);
                                
                    // V2 XLR modules go to throttle calibration, a V1 "rc rx" goes to the Rx drive
                    // settings, and other XLR modules go to the standard drive settings.
                    if (serialNumberValidationResult is XlrSerialNumberValidationResult)
                    {
                        if (serialNumberValidationResult.ModuleGeneration==ModuleGenerationVersion.V2)
                        {
                            await NavigationService.NavigateToAsync(ModalNavigationRoutes.ThrottleCalibrationRoute, null, true);
                        }
                        else if (connectionDevice.Device.Name.ToLower() == "rc rx")
                        {
                            await NavigationService.NavigateToAsync(NavigationRootRoutes.RxDriveSettingsRoute,
                                null, true);
                        }
                        else
                        {
                            await NavigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute,
                                null, true);
                        }
                    }
                    else
                    {
                        // V2 tuning chips on OBD cars get up to three dongle registration
                        // attempts, with a message after each failure. Drive settings open whether
                        // or not an attempt succeeded.
                        if (serialNumberValidationResult.ModuleGeneration==ModuleGenerationVersion.V2
                            && carData.IsObd==true)
                        {
                            for (int i=0;i<3;i++)
                            {
                                if(await TryObdRegistrationAsync()) 
                                {
                                    break;
                                }
                                else
                                {
                                    await DialogService.DisplayMessage(AppResources.ConnectingToObdDongleFailedTitle, 
                                        AppResources.ConnectingToObdDongleFailedText, 
                                        AppResources.TryAgainButton,
                                        true);
                                }
                            }
                        }
                        await NavigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute,
                            null, true);
                    }

                    // Clears the session and parameters so the next visit to this page starts
                    // empty.
                    UserSession.EnteredSerialNumber = string.Empty;
                    UserSession.EnteredMacAddress = string.Empty;
                    _navigateParameters = null;

                }
                catch (Exception ex)
                {
                    errorOccurred = ex;
                }
                if (errorOccurred != null)
                {
                    _logger?.LogError(errorOccurred, "Error reporting");
                    await DialogService.CloseProgressDialogAsync(false);
                    await DialogService.DisplayMessage(AppResources.Warning,
                        AppResources.ErrorAddingNewProduct,
                        AppResources.TryAgainButton,
                        false);

                }
            }
            finally
            {
                // Runs after the error path as well, which has already closed the dialog with
                // false.
                await DialogService.CloseProgressDialogAsync(true);
            }
        }
        
        /// <summary>
        /// An empty serial is tracked and rejected with a message. Demo mode skips connecting and
        /// goes straight to drive settings.
        /// </summary>
        private async Task RegisterNewDeviceAsync()
        {
            if (string.IsNullOrEmpty(SerialNumber))
            {
                Analytics.TrackEvent(TrackEventNames.SerialNumberIsEmpty);
            
                await DialogService.DisplayMessage(AppResources.SerialNumberValidationTitle, AppResources.SerialNumberMandatoryLabel,
                    AppResources.TryAgainButton, false);
                return;
            }
        
            if (IsInDemoMode)
            {
                await NavigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute, null, true);
                return;
            }
            await StartConnectingAsync();

        }

        #endregion

        /// <summary>
        /// Each call gets its own 5-second budget. Exceptions, including cancellation, are logged
        /// and reported as false.
        /// </summary>
        private async Task<bool> TryObdRegistrationAsync()
        {
            try
            {
                using CancellationTokenSource cts = new CancellationTokenSource();
                cts.CancelAfter(5000); // 5 seconds
                return await PeripheralsRegistrationHelpers.ExecuteObdDongleRegistrationAsync(ChipModuleManager, _logger, cts.Token);
                
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error executing TryObdRegistrationAsync method.");
            }
            
            return false;
        }
        
        #region PRIVATE methods

        /// <summary>
        /// Null when no SelectedCarProfileId key exists. The (int?) cast unboxes, so the stored
        /// value must be a boxed int or null, or an InvalidCastException is thrown.
        /// </summary>
        private int? ExistingCarProfileSelection
        {
            get
            {
                if (_navigateParameters?.ContainsKey(NavigationParameterKeys.SelectedCarProfileId) != true)
                    return null;

                return (int?)(_navigateParameters[NavigationParameterKeys.SelectedCarProfileId]);
            }
        }
        
        /// <summary>
        /// The controller request key is checked before the OBD dongle key. The serial is written
        /// under the matching answer key in the same dictionary, which is sent back to profile
        /// settings. True tells Next to stop there.
        /// </summary>
        private async Task<bool> WasSerialNumberRequestedFromCarProfile()
        {
            if (_navigateParameters?.ContainsKey(NavigationParameterKeys.GetControllerSerialNumber) == true)
            {
                _navigateParameters.ReplaceOrAddKey(NavigationParameterKeys.ControllerSerialNumber, SerialNumber);
                // Navigation is marshalled onto the main thread.
                await MainThread.InvokeOnMainThreadAsync(() => NavigationService.NavigateToAsync(
                    NavigationRoutes.SmartCarProfileSettingsRoute,
                    _navigateParameters, true));
                return true;
            }
            if (_navigateParameters?.ContainsKey(NavigationParameterKeys.GetObdDongleSerialNumber) == true)
            {
                _navigateParameters.ReplaceOrAddKey(NavigationParameterKeys.ObdDongleSerialNumber, SerialNumber);
                await MainThread.InvokeOnMainThreadAsync(() => NavigationService.NavigateToAsync(
                    NavigationRoutes.SmartCarProfileSettingsRoute,
                    _navigateParameters, true));
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The popup and its view model are resolved from the service container each time. If
        /// either is missing, the result is false and the caller stops the flow.
        /// </summary>
        protected Task<bool> ShowInstallationAndManualMessageAsync(string url)
        {
            var customDialog =
                ServiceProvider.GetKeyedService<ICustomPopupDialogView>("InstallationReadyPage");
            var vm = ServiceProvider.GetService<IInstallationReadyPageViewModel>();
            if (customDialog == null || vm == null)
            {
                return Task.FromResult(false);
            }
            
            vm.TorlaNorManualUrl = url;
            // If the resolved view model does not implement ICustomPopupDialogViewModel, the
            // as-cast assigns null.
            customDialog.ViewModel = vm as ICustomPopupDialogViewModel;

            return DialogService.DisplayCustomConfirmationMessage(customDialog, true, false);
        }
        
        /// <summary>
        /// Disconnects the Bluetooth address of every registered product in every profile. Because
        /// the catch sits outside both loops, one failed disconnect skips the remaining ones.
        /// </summary>
        protected async Task TryDisconnectAllDevices()
        {
            try
            {
                var profiles = await CarProfilesRepository.GetAllProfilesAsync(true, true);
                foreach (var profile in profiles)
                {
                    foreach (var product in profile.RegisteredProducts)
                    {
                        await ChipModuleManager.DeviceDisconnectAsync(product.BluetoothAddress);
                    }
                }
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error executing TryDisconnectAllDevices method");
            }
        }

        /// <summary>
        /// Keeps the page busy during a one-second pause, then applies the Flashlight parameter. A
        /// missing key or any other value turns the torch off. FlashlightOn is set whatever the
        /// service returns.
        /// </summary>
        private async Task HandleFlashLight()
        {
            try
            {
                IsBusy = true;
                await Task.Delay(1000);
                if (_navigateParameters?.ContainsKey(NavigationParameterKeys.Flashlight) == true &&
                    _navigateParameters[NavigationParameterKeys.Flashlight].ToString() ==
                    NavigationParameterValues.FlashLightOn)
                {
                    await _flashlightService.TurnOnFlashlightAsync();
                    FlashlightOn = true;
                }
                else
                {
                    await _flashlightService.TurnOffFlashlightAsync();
                    FlashlightOn = false;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Runs unawaited beside the scan. Each second it adds one step, e.g. 30 × 0.01 = 0.3 over
        /// a full scan. Cancelling the token makes Task.Delay throw, which ends the loop.
        /// </summary>
        private async Task UpdateProgressForScanningForDevicesAsync(CancellationToken cancellationToken)
        {
            var step = 0.3 / _scanTimeoutSeconds;//30% for 15 secs exec at average
            while (!cancellationToken.IsCancellationRequested)
            {
                DialogService.Progress += step;
                try
                {
                    await Task.Delay(1000, cancellationToken);//wait 1 sec
                }
                catch
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// A default token is replaced by one that cancels after 30 seconds. The module type
        /// selects the XLR or tuning scan. On an exception, the error is logged and the empty list
        /// is returned.
        /// </summary>
        protected async Task<IList<ITorlaNorBluetoothDevice>> TryScanningForDevicesAsync(
            IList<string> discoveryNameList, ModuleTypes moduleType = ModuleTypes.Tuning,
            ModuleGenerationVersion moduleGenerationVersion = ModuleGenerationVersion.V2,
            CancellationToken cancellationToken = default)
        {
            IList<ITorlaNorBluetoothDevice> discoveredDevices = new List<ITorlaNorBluetoothDevice>();
            
            try
            {
                if (cancellationToken == default)
                {
                    var cts = new CancellationTokenSource();
                    cts.CancelAfter(30000);
                    cancellationToken = cts.Token;
                }
                discoveredDevices = moduleType == ModuleTypes.Xlr
                    ? await ChipModuleManager.StartScanningForXlrDevicesByDiscoveryNameAsync(discoveryNameList,
                        moduleGenerationVersion, cancellationToken)
                    : await ChipModuleManager.StartScanningForTuningDevicesByDiscoveryNameAsync(discoveryNameList,
                        moduleGenerationVersion, cancellationToken);
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Executing of TryScanningForDevicesAsync failed.");
            }
            return (discoveredDevices);
        }

        /// <summary>
        /// Each attempt has its own 33-second token and exceptions count as failed attempts. The
        /// loop stops at the first success, so with 3 retries the worst case is about 99 seconds.
        /// </summary>
        protected async Task<bool> TryToConnectToDeviceWithRetryAsync(ITorlaNorBluetoothDevice deviceToConnect, int noOfRetries=3)
        {
            var connectionResult = false;
            
            for (int i = 0; i < noOfRetries; i++)
            {
                try
                {
                    using var cancellationTokenSource = new CancellationTokenSource();
                    cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(33));

                    connectionResult = await ChipModuleManager.ConnectToDeviceAsync(deviceToConnect, cancellationTokenSource.Token);
                }
                catch (Exception e)
                {
                    _logger?.LogError(e,
                        $"Try #{i} to connect to tuning device with no luck, method: {nameof(TryToConnectToDeviceWithRetryAsync)}.");
                    
                }
                if (connectionResult)
                    break;
            }
            return connectionResult;
        }
        /// <summary>
        /// Returns true whenever a stored record exists for this serial, after trying to reconnect
        /// by the stored serial and address. The caller then skips scanning.
        /// </summary>
        private async Task<bool> TryReuseAlreadyConnectedDeviceASync(ISerialNumberValidatorResult serialNumberValidationResult)
        {
            var connectedDeviceInfo = await _connectingDevicePersistanceService.GetConnectedDeviceInfoAsync(SerialNumber);
            if (connectedDeviceInfo != null)
            {
                await TryToConnectToAlreadyPairedDeviceWithRetry(connectedDeviceInfo.SerialNumber, connectedDeviceInfo.BluteoothAddress, serialNumberValidationResult, 3);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Chooses the XLR or tuning slot from the validation result. Each attempt has a 10-second
        /// token: it points the manager's slot at the stored serial and address, then connects.
        /// Exceptions are logged per attempt.
        /// </summary>
        private async Task<bool> TryToConnectToAlreadyPairedDeviceWithRetry(string serialNumber, string bluetoothAddress, ISerialNumberValidatorResult serialNumberValidatorResult, int noOfRetries=3)
        {
            var connectionResult = false;
            var selectedDeviceType = serialNumberValidatorResult is XlrSerialNumberValidationResult
                ? ModuleTypes.Xlr
                : ModuleTypes.Tuning;
            
            for (int i = 0; i < noOfRetries; i++)
            {
                try
                {
                    using var cancellationTokenSource = new CancellationTokenSource();
                    cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(10));
                    if (selectedDeviceType == ModuleTypes.Xlr)
                    {
                        await ChipModuleManager.UpdateConnectedXlrDeviceBySerialNumberAndAddressAsync(serialNumber,
                            bluetoothAddress, cancellationTokenSource.Token);

                        await ChipModuleManager.ConnectToXlrDeviceAsync(true, cancellationTokenSource.Token);
                    }
                    else
                    {
                        await ChipModuleManager.UpdateConnectedTuningDeviceBySerialNumberAndAddressAsync(serialNumber,
                            bluetoothAddress, cancellationTokenSource.Token);

                        await ChipModuleManager.ConnectToTuningDeviceAsync(true, cancellationTokenSource.Token);
                    }
                }
                catch (Exception e)
                {
                    _logger?.LogError(e,
                        $"Try #{i} to connect to tuning device with no luck, method: {nameof(TryToConnectToAlreadyPairedDeviceWithRetry)}.");
                }
                if (connectionResult)
                    break;
            }

            return connectionResult;
        }
        /// <summary>
        /// Opens the Apple or Google store link depending on the platform, after recording an
        /// analytics event.
        /// </summary>
        private async Task NavigateToOldAppStoreAsync()
        {
            Analytics.TrackEvent(TrackEventNames.NavigatedToOldApp);
            await Launcher.OpenAsync(DeviceInfo.Platform == DevicePlatform.iOS
                ? new Uri(AppResources.AppleStoreAppLink)
                : new Uri(AppResources.GooglePlayAppLink));
        }


        /// <summary>
        /// Called only after ExistingCarProfileSelection was non-null, so _navigateParameters
        /// exists. All keys except the request key are copied and the dongle serial is added before
        /// returning to profile settings.
        /// </summary>
        private async Task HandleObdDongle()
        {
            var newParams = new Dictionary<string, object>();
            foreach (var navigateParameter in _navigateParameters)
            {
                if (navigateParameter.Key == NavigationParameterKeys.GetObdDongleSerialNumber)
                    continue;
                
                newParams.ReplaceOrAddKey(navigateParameter.Key, navigateParameter.Value);
            }
            newParams.ReplaceOrAddKey(NavigationParameterKeys.ObdDongleSerialNumber, SerialNumber);
            await NavigationService.NavigateToAsync(
                NavigationRoutes.SmartCarProfileSettingsRoute,
                newParams, true);
        }
        /// <summary>
        /// V1 pairs its car data with an empty token. V2 converts its result and keeps the API
        /// token. Any other generation yields null.
        /// </summary>
        protected async Task<Tuple<ICarData?, string>?> GetCarDataFromBackendAsync(ISerialNumberValidatorResult serialNumberValidationResult)
        {
            switch (serialNumberValidationResult.ModuleGeneration)
            {
                case ModuleGenerationVersion.V1:
                    return new (await _backendDataService.GetCarDataAsync(SerialNumber), string.Empty);
                case ModuleGenerationVersion.V2:
                    var carDataV2 = await _backendDataServiceV2.GetCarDataAsync(SerialNumber);
                    return new (carDataV2.Item1.ToICarData(), carDataV2.Item2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// V1 looks up software by serial and car id; V2 looks it up by software file name and
        /// motor id with the API token. Null car data, a null reply and exceptions all yield
        /// (false, null).
        /// </summary>
        protected async Task<Tuple<bool, ICarSoftwareData?>?> GetCarConfigDataAsync(ICarData? carData, string serialNumber, string apiToken, ISerialNumberValidatorResult serialNumberValidationResult)
        {
            try
            {
                if (carData != null)
                {
                    var carId = carData.CarId;
                    ICarSoftwareData? carSoftwareData = serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.V1 
                        ? await _backendDataService.GetCarSoftwareDataAsync(serialNumber, carId)
                        : await _backendDataServiceV2.GetCarSoftwareDataAsync(carData.SoftwareFileName, carData.MotorIdTorlaNor, apiToken);
                
                    if (carSoftwareData == null)
                    {
                        return new Tuple<bool, ICarSoftwareData?>(false, null);
                    }
                    return new Tuple<bool, ICarSoftwareData?>(true, carSoftwareData);

                }
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Exception on GetCarConfigDataAsync");
            }

            return new Tuple<bool, ICarSoftwareData?>(false, null);
        }

        /// <summary>
        /// The upload has a three-minute budget and targets the tuning or XLR slot according to the
        /// result type. Only CarConfigUploadStatus.Success counts as true. Exceptions are logged
        /// and sent to crash tracking.
        /// </summary>
        protected async Task<bool> SendConfigFileAsync(ICarSoftwareData carSoftwareData,
            ISerialNumberValidatorResult serialNumberValidationResult, IProgress<double> configUploadProgress)
        {
            try
            {
                using var uploadCarConfigCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(3));
                ICommonChipApi? chipDevice = serialNumberValidationResult is TuningSerialNumberValidationResult
                    ? ChipModuleManager.TuningBluetoothDevice
                    : ChipModuleManager.XlrBluetoothDevice;

                var uploadStatus = await _carConfigUploader.UploadCarConfiguration(chipDevice,
                    carSoftwareData.Software.ConfigFileContent,
                    carSoftwareData.Software.ConfigFileName,
                    configUploadProgress, false, uploadCarConfigCancellationTokenSource.Token);
                return uploadStatus == CarConfigUploadStatus.Success;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Exception on SendConfigFileAsync");
                Crashes.TrackError(e);
            }

            return false;
        }

        /// <summary>
        /// Builds the Bluetooth discovery names, sets the PIN, then either reuses a stored
        /// connection or scans and connects to the first device that accepts. The connected device
        /// ends up in the manager's slot, which the caller then checks.
        /// </summary>
        protected virtual async Task ConnectToFirstTorlaNorDeviceAsync(ISerialNumberValidatorResult serialNumberValidationResult, ICarData? carData = null)
        {
            DialogService.LoaderMessage = AppResources.StartScanning;
            DialogService.Progress += 0.05;
            var discoveryNames = new List<string>();
            if (serialNumberValidationResult is XlrSerialNumberValidationResult)
            {
                // For example, a GpGroupId of "GRC…" lowercases to "grc…" and scans only "rc xlr".
                // An unknown or missing group scans both names.
                if (carData?.GpGroupId?.ToLower().StartsWith("grc") == true)
                {
                    discoveryNames.Add("rc xlr");
                }
                else if (carData?.GpGroupId?.ToLower().StartsWith("erc") == true)
                {
                    discoveryNames.Add("rc rx");
                }
                else
                {
                    discoveryNames.Add("rc xlr");
                    discoveryNames.Add("rc rx");
                }
            }
            else if (serialNumberValidationResult is TuningSerialNumberValidationResult parsedTuningChip)
            {
                // Tuning module types other than GTS, Black and RS add no name, leaving the
                // discovery list empty.
                if (parsedTuningChip.TuningModuleType == TuningModuleType.GTS)
                {
                    discoveryNames.Add("rc gts");
                }
                else if (parsedTuningChip.TuningModuleType == TuningModuleType.Black)
                {
                    discoveryNames.Add("rc black");
                }
                else if (parsedTuningChip.TuningModuleType == TuningModuleType.RS)
                {
                    discoveryNames.Add("rc rs");
                }
            }

            // The PIN derived from the serial is stored for pairing and also shown to the user as
            // the dialog sub-message.
            var pin = SerialNumberToPinHelper.SerialNumberToPin(SerialNumber);
            PinContainer.Pin = pin;
            DialogService.LoaderMessage = AppResources.Connecting;
            DialogService.Progress += 0.05;
            DialogService.SubMessage = AppResources.Pin + ": " + pin;
            if (await TryReuseAlreadyConnectedDeviceASync(serialNumberValidationResult))
            {
                _logger?.LogInformation($"Reused already connected device, returning.");
                
                return;
            }
            var selectedDeviceType = serialNumberValidationResult is XlrSerialNumberValidationResult ? ModuleTypes.Xlr : ModuleTypes.Tuning;
            
            // The same 30-second token stops both the scan and the progress loop.
            using var scanCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(_scanTimeoutSeconds));

            _ = UpdateProgressForScanningForDevicesAsync(scanCancellationTokenSource.Token);
            
            var discoveredDevices = await TryScanningForDevicesAsync(
                discoveryNames, selectedDeviceType, serialNumberValidationResult.ModuleGeneration, scanCancellationTokenSource.Token);

            // Cancels after an early scan finish so the progress loop stops adding to the bar.
            if (!scanCancellationTokenSource.IsCancellationRequested)
            {
                scanCancellationTokenSource.Cancel();
            }
            
            _logger?.LogInformation(
                $"Will try to connect to number of found devices ({discoveredDevices.Count}): {string.Join(";", discoveredDevices.Select(x => x.Device.Name))}");

            // Devices are tried in discovery order. The first success is persisted for reuse by
            // TryReuseAlreadyConnectedDeviceASync. If none connects, the slot stays unconnected
            // and the caller reports the failure.
            foreach (var deviceToConnect in discoveredDevices)
            {
                _logger?.LogInformation(
                    $"Trying to connect to: {deviceToConnect.Device.Name}");
                
                var connectionResult = await TryToConnectToDeviceWithRetryAsync(deviceToConnect);

                if (connectionResult)
                {
                    _logger?.LogInformation(
                        $"Connect to {deviceToConnect.Device.Name} successful.");
                    await _connectingDevicePersistanceService.StoreConnectedDeviceInfoAsync(new ConnectedDeviceInfo(
                        SerialNumber, _bluetoothAddressResolveService.GetAddress(deviceToConnect.Device)));
                    break;
                }
                
                _logger?.LogInformation(
                    $"Failed to connect to: {deviceToConnect.Device.Name}");
            }
        }
        /// <summary>
        /// Copies the car data into a new product record, using empty strings or false where the
        /// data is missing. Mapping values come from the presets. The product is attached to the
        /// preselected profile or to a new default profile.
        /// </summary>
        protected async Task<bool> StoreNewProductToLocalStorageAsync(IBaseBluetoothDevice connectedDevice,
            ICarData? carData,
            ISerialNumberValidatorResult serialNumberValidationResult, CarMappingData? mappingPresets)
        {
            try
            {
                var newRegisteredProduct = new RegisteredProductV6
                {
                    DiscoveryName = connectedDevice.Device.Name,
                    DeviceType = GetDeviceType(connectedDevice, carData, serialNumberValidationResult),
                    BluetoothAddress = _bluetoothAddressResolveService.GetAddress(connectedDevice.Device)
                };
                newRegisteredProduct.Cabel = carData?.Cabel ?? string.Empty;
                newRegisteredProduct.CarId = carData?.CarId ?? string.Empty;
                newRegisteredProduct.Manufacturer = carData?.Manufacturer ?? string.Empty;
                newRegisteredProduct.Engine = carData?.Engine ?? string.Empty;
                newRegisteredProduct.Model = carData?.Model ?? string.Empty;
                newRegisteredProduct.EngineDisplacement = carData?.EngineDisplacement ?? "";
                newRegisteredProduct.KwTuning = carData?.KwTuning ?? "";
                newRegisteredProduct.MaxPower = carData?.MaxPower ?? "";
                newRegisteredProduct.MaxTorque = carData?.MaxTorque ?? "";
                newRegisteredProduct.PsSerie = carData?.PsSerie ?? "";
                newRegisteredProduct.PsTuning = carData?.PsTuning ?? "";
                newRegisteredProduct.TorqueTuning = carData?.TorqueTuning ?? "";

                newRegisteredProduct.IsGtin = carData?.IsGtin ?? false;
                newRegisteredProduct.IsObd = carData?.IsObd ?? false;
                newRegisteredProduct.DistributorInfoData = carData?.DistributorInfo != null
                    ? TorlaNor.Data.BackendClient.Helpers.XmlHelpers.ToXmlString(carData.DistributorInfo, _logger)
                    : string.Empty;
                newRegisteredProduct.EcoMapping = mappingPresets.Eco;
                newRegisteredProduct.SportMapping = mappingPresets.Sport;
                newRegisteredProduct.RaceMapping = mappingPresets.Race;
                newRegisteredProduct.Gtin = carData?.Gtin ?? "";
                newRegisteredProduct.CalibrationExecuted = false;
                newRegisteredProduct.SmartFeatureEnabled = false;
                newRegisteredProduct.SerialNumber = SerialNumber;
                newRegisteredProduct.MacAddress = MacAddress;
                newRegisteredProduct.HasController = carData?.HasController ?? false;
                newRegisteredProduct.MotorIdTorlaNor = "";
                newRegisteredProduct.GpGroupId = "";
                newRegisteredProduct.SoftwareFileName = carData?.SoftwareFileName ?? "";
                if (carData != null)
                    newRegisteredProduct.ChipId = carData.ChipId;

                CarProfileV6? selectedCarProfile = null;
                // A product of device type "rx" always gets its own new profile, even when a
                // profile was preselected.
                if (ExistingCarProfileSelection != null && newRegisteredProduct.DeviceType.ToLower() != "rx")
                {
                    var carProfileDb =
                        await CarProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                    if (carProfileDb != null)
                    {
                        selectedCarProfile = (CarProfileV6)carProfileDb;
                        selectedCarProfile.IsDefault = true;
                        selectedCarProfile.Products.Add(newRegisteredProduct);
                    }
                }

                if (selectedCarProfile == null)
                {
                    var defaultCarProfileName = AppResources.YourCar;
                    // The name is the car model for non-GTIN data on tuning or V2 modules, and the
                    // localized default otherwise.
                    var carProfileName = GetNewProfileName(serialNumberValidationResult, carData, defaultCarProfileName);

                    selectedCarProfile = new CarProfileV6
                    {
                        ProfileName = carProfileName,
                        IsDefault = true,
                        Description = string.Empty,
                        IsDemo = false,
                        Products = new List<RegisteredProductV6>
                        {
                            newRegisteredProduct
                        }
                    };
                }

                // A profile without an Id is new and is added; an existing profile is updated.
                if (selectedCarProfile.Id == null)
                {
                    return await CarProfilesRepository.AddCarProfileAsync(selectedCarProfile);
                }

                return await CarProfilesRepository.UpdateCarProfileAsync(selectedCarProfile);
            }
            catch (Exception e)
            {
                // Exceptions are sent to crash tracking and reported to the caller as false.
                Crashes.TrackError(e);
            }

            return false;
        }

        /// <summary>
        /// For example, a V1 XLR serial always keeps the default name, while a tuning chip with
        /// IsGtin false takes carData.Model.
        /// </summary>
        protected virtual string GetNewProfileName(ISerialNumberValidatorResult serialNumberValidationResult, ICarData? carData, string defaultCarProfileName)
        {
            var newCarProfileName = defaultCarProfileName;
            if (serialNumberValidationResult is TuningSerialNumberValidationResult ||
                serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.V2)
            {
                if (carData != null && carData.IsGtin == false)
                {
                    newCarProfileName = carData.Model;
                }
            }

            return newCarProfileName;
        }

        protected virtual string GetDeviceType(IBaseBluetoothDevice connectedDevice, ICarData? carData, ISerialNumberValidatorResult serialNumberValidationResult)
        {
            // XLR serials map to "rx" when the device name is "rc rx" and to "xlr" otherwise; all
            // other results map to "tuning".
            return serialNumberValidationResult is XlrSerialNumberValidationResult ? connectedDevice.Device.Name.ToLower() == "rc rx" ? "rx" : "xlr" : "tuning";
        }

        /// <summary>
        /// True means the serial is already stored and the flow must stop; the message is shown
        /// here.
        /// </summary>
        private async Task<bool> CheckIfProductAlreadyRegisteredAsync()
        {
            DialogService.Progress += 0.05;
            if (await CarProfilesRepository.ProductWithSerialNumberExistAsync(SerialNumber))
            {
                await DialogService.DisplayMessage(AppResources.SerialNumberChecking, 
                    AppResources.ProductAlreadyRegistered,
                    AppResources.TryAgainButton, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Android runs these checks; other platforms return true. Location permission is
        /// requested if missing, location services must be on (otherwise their settings open), and
        /// BLE permissions are requested again. Any exception shows a message and returns false.
        /// </summary>
        private async Task<bool> CheckPermissionsAsync()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                DialogService.LoaderMessage = AppResources.CheckingPermissions;
                DialogService.Progress += 0.05;
                try
                {
                    if (!await TorlaNor.Common.Maui.Services.Utils.CheckPermissions(new Permissions.LocationWhenInUse()))
                    {
                        if (await Permissions.RequestAsync<Permissions.LocationWhenInUse>() !=
                            PermissionStatus.Granted)
                        {
                            await DialogService.DisplayMessage(AppResources.TitlePermissions,
                                AppResources.LocPermissionGranted,
                                AppResources.TryAgainButton, true);
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger?.LogError(e, "Error executing CheckPermissionsAsync.");
                    await DialogService.DisplayMessage(AppResources.InfoPageTitle,
                        AppResources.ErrorLocPermissionGranted,
                        AppResources.TryAgainButton, true);
                    return false;
                }

                try
                {
                    if (!_locationService.CheckLocationService())
                    {
                        await DialogService.DisplayMessage(AppResources.TitlePermissions,
                            AppResources.ErrorSystemLocPermissionEnableQuestion,
                            AppResources.OkMessage, true);
                        _locationService.NavigateToLocationServices();
                        return false;
                    }
                }
                catch (Exception e)
                {
                    _logger?.LogError(e, "Error executing CheckPermissionsAsync.");
                    await DialogService.DisplayMessage(AppResources.InfoPageTitle,
                        AppResources.ErrorLocPermissionGranted,
                        AppResources.TryAgainButton, true);
                    return false;
                }

                try
                {
                    // should be granted already, but if forbidden, request bluetooth again
                    if (await PermissionService.RequestBlePermissionsAsync() != PermissionStatus.Granted)
                    {
                        await DialogService.DisplayMessage(
                            AppResources.Warning,
                            AppResources.PermissionNearByDevicesMessage,
                            AppResources.CloseButton, true);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    _logger?.LogError(e, "Error executing CheckPermissionsAsync.");
                    await DialogService.DisplayMessage(AppResources.InfoPageTitle,
                        AppResources.ErrorPermissionNearByDevicesGranted,
                        AppResources.TryAgainButton, true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True means a conflict: the preselected profile already has a tuning product for a tuning
        /// serial, or an XLR or Rx product for an XLR serial. No selection, or a profile that is
        /// not found, gives false.
        /// </summary>
        private async Task<bool> CheckIfProductTypeAlreadyInProfileAsync(ISerialNumberValidatorResult serialNumberValidationResult)
        {
            if (ExistingCarProfileSelection == null)
            {
                return false;
            }

            var selectedCarProfile =
                await CarProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
            
            if (serialNumberValidationResult is TuningSerialNumberValidationResult && selectedCarProfile != null &&
                selectedCarProfile.HasTuning)
            {
                await DialogService.DisplayMessage(AppResources.WrongSerialNumberTitle,
                    AppResources.TuningAlreadyInSelectedProfile, AppResources.TryAgainButton, true);
                return true;
            }

            if ((serialNumberValidationResult is XlrSerialNumberValidationResult) && selectedCarProfile != null)
            {
                if (selectedCarProfile.HasXlr || selectedCarProfile.HasRx)
                {
                    await DialogService.DisplayMessage(AppResources.WrongSerialNumberTitle,
                        AppResources.XlrAlreadyInSelectedProfile, AppResources.TryAgainButton, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in order: validity (tracked with the serial), Bluetooth support, then two
        /// cases that are sent to the older store app. The first failing check shows its message
        /// and returns false.
        /// </summary>
        private async Task<bool> CheckSerialNumberAsync(ISerialNumberValidatorResult serialNumberValidationResult)
        {
            if (!serialNumberValidationResult.IsValid)
            {
                Analytics.TrackEvent(TrackEventNames.SerialNumberIsNotValid, new Dictionary<string, string>
                {
                    {"SN", SerialNumber}
                });

                await DialogService.DisplayMessage(AppResources.WrongSerialNumberTitle,
                    AppResources.WrongSerialNumberDescription,
                    AppResources.TryAgainButton, true);
                return false;
            }

            if (!serialNumberValidationResult.HasBluetooth)
            {
                await DialogService.DisplayMessage(AppResources.SerialNumberChecking, 
                    AppResources.DeviceHasNoBluetooth,
                    AppResources.TryAgainButton, true);
                return false;
            }

            if (serialNumberValidationResult is XlrSerialNumberValidationResult parsedXlrChip && parsedXlrChip.IsPre2019Model)
            {
                await DialogService.DisplayMessage(AppResources.Warning, 
                    AppResources.AppAvailableForLatestVersionsMessage,
                    AppResources.OkMessage, true);
                await NavigateToOldAppStoreAsync();
                return false;
            }
            // A tuning result whose generation is the enum's zero value is sent to the older app.
            if (serialNumberValidationResult is TuningSerialNumberValidationResult fTuning && fTuning.ModuleGeneration == default(ModuleGenerationVersion))
            {
                await DialogService.DisplayMessage(AppResources.Warning,
                    AppResources.AppAvailableForLatestVersionsMessage,
                    AppResources.OkMessage, true);
                await NavigateToOldAppStoreAsync();
                return false;
            }

            return true;
        }

        private async Task<bool> CheckNetworkAsync()
        {
            if (!_networkService.IsNetworkEnabled())
            {
                await DialogService.DisplayMessage(AppResources.NetworkInfo,
                    AppResources.NetworkRequired,
                    AppResources.TryAgainButton, true);
                return false;
            }

            return true;
        }

        private async Task<bool> CheckBluetoothAsync()
        {
            return await _bluetoothCheckService.CheckBluetoothWithMessageAsync();
        }

        /// <summary>
        /// Only a tuning chip on a car with IsObd true opens the OBD page, and only on the first
        /// pass. The new parameters keep just SelectedCarProfileId and add the manual URL.
        /// </summary>
        private async Task<bool> NavigateToObdAsync(ICarData carData, ISerialNumberValidatorResult serialNumberValidationResult, string url)
        {
            if (serialNumberValidationResult is TuningSerialNumberValidationResult && carData != null)
            {
                if (carData.IsObd != null && carData.IsObd == true)
                {
                    if (!_obdCheckAlreadyExecuted)
                    {
                        var newParameters = new Dictionary<string, object>();
                        foreach (var navigateParameter in _navigateParameters?.Where(navigateParameter =>
                                     navigateParameter.Key == NavigationParameterKeys.SelectedCarProfileId) ??
                                 Array.Empty<KeyValuePair<string, object>>())
                        {
                            newParameters.ReplaceOrAddKey(navigateParameter.Key, navigateParameter.Value);
                        }

                        newParameters.ReplaceOrAddKey(NavigationParameterKeys.Url, url);
                        await NavigationService.NavigateToAsync(NavigationRootRoutes.ObdPresentationRoute,
                            newParameters, true);
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Sets Sport on the new device within 2 seconds. If the product joins a preselected
        /// profile that already has the other module type, that module is connected and set to its
        /// own stored sport mapping, and that result becomes the return value.
        /// </summary>
        protected async Task<bool> SetInitialDrivingModesAsync(
            ICommonChipApi? newConnectionDevice, bool newRegistrationIsTuningChip, int sportPreset)
        {
            try
            {
                using var cts = new CancellationTokenSource();
                cts.CancelAfter(2000); // we can't wait too long

                var success = newConnectionDevice != null;
                if (success)
                {
                    success = await newConnectionDevice.SetDriveModeAsync(
                        new DriveModeWithMapping() {DriveMode = DriveMode.Sport, Mapping = sportPreset}, cancellationToken: cts.Token);
                }
    
                if (!success)
                {
                    await DialogService.DisplayMessage(AppResources.Warning,
                        AppResources.SettingInitialSportModeFailed,
                        AppResources.TryAgainButton, false);
                    return false;
                }


                if (ExistingCarProfileSelection != null)
                {
                    var selectedCarProfile =
                        await CarProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                    // update also product that is not part of newly connected adapter
                    if (newRegistrationIsTuningChip && selectedCarProfile.HasXlr)
                    {
                        // CancelAfter reschedules the pending cancellation, giving the other
                        // module 15 seconds from this point.
                        cts.CancelAfter(15000);

                        var sportXlrPreset = selectedCarProfile.RegisteredXlrProduct!.SportMapping;
                        await ChipModuleManager.UpdateConnectedXlrDeviceByRegisteredProductAsync(selectedCarProfile.RegisteredXlrProduct, cts.Token);
                        await ChipModuleManager.ConnectToXlrDeviceAsync(true, cts.Token);
                        
                        // If the slot is still empty after connecting, the result of the new
                        // device is returned.
                        if (ChipModuleManager.XlrBluetoothDevice == null)
                        {
                            return success;
                        }
                        return await ChipModuleManager.XlrBluetoothDevice.SetDriveModeAsync(
                            new DriveModeWithMapping() {DriveMode = DriveMode.Sport, Mapping = sportXlrPreset}, cancellationToken: cts.Token);
                    }

                    if (!newRegistrationIsTuningChip && selectedCarProfile.HasTuning)
                    {
                        cts.CancelAfter(15000);

                        var sportXlrPreset = selectedCarProfile.RegisteredTuningProduct!.SportMapping;
                        await ChipModuleManager.UpdateConnectedTuningDeviceByRegisteredProductAsync(selectedCarProfile.RegisteredTuningProduct, cts.Token);
                        
                        await ChipModuleManager.ConnectToTuningDeviceAsync(true, cts.Token);
                        
                        if (ChipModuleManager.TuningBluetoothDevice == null)
                        {
                            return success;
                        }
                        return await ChipModuleManager.TuningBluetoothDevice.SetDriveModeAsync(
                            new DriveModeWithMapping() {DriveMode = DriveMode.Sport, Mapping = sportXlrPreset},cancellationToken: cts.Token);
                    }
                }
                
            
            }
            catch
            {
                // Any exception, including a timeout, shows the sport-mode warning and returns
                // false.
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.SettingInitialSportModeFailed,
                    AppResources.TryAgainButton, false);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The first failing check stops the rest, so for example an invalid serial never triggers
        /// permission prompts or the Bluetooth check.
        /// </summary>
        protected async Task<bool> CheckAllConnectionPrerequisitesAsync(
            ISerialNumberValidatorResult serialNumberValidationResult)
        {
            if (!await CheckSerialNumberAsync(serialNumberValidationResult))
                return false;

            await Task.Delay(200);

            if (await CheckIfProductAlreadyRegisteredAsync())
                return false;

            if (await CheckIfProductTypeAlreadyInProfileAsync(serialNumberValidationResult))
                return false;

            if (!await CheckPermissionsAsync())
                return false;

            if (!await CheckBluetoothAsync())
                return false;

            if (!await CheckNetworkAsync())
                return false;

            return true;
        }

        #endregion
    }
}

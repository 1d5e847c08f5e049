/*
 * Registers a new product from the entered serial number and binds a title image for the page.
 * StartConnectingAsync validates the serial number and checks prerequisites, then disconnects
 * existing devices. For tuning or high-performance results it fetches car data from the backend,
 * connects over Bluetooth and, except for XLR results, uploads a config file; other results only
 * connect to the XLR device. Every path that gets this far stores the product locally, sets the
 * initial sport mode and navigates to drive settings. One progress dialog is shared across these
 * steps; most of them add to its Progress value rather than setting it.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Session;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.BackendClient;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;
using TorlaNor.Abstractions.Location;
using TorlaNor.Abstractions.Network;
using TorlaNor.Abstractions.System;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.FileStorage;

namespace TorlaNor.ViewModels.TuningPro;

public partial class EnterSerialPageViewModel : TorlaNor.ViewModels.EnterSerialPageViewModel, ITitleImageViewModel, INavigationAware
{
    /// <summary>
    /// Keeps the injected logger for this class's own use; only TryBindingTitleImageIdentifier
    /// writes to it.
    /// </summary>
    private readonly ILogger _pageLogger;

    /// <summary>
    /// The toolkit generates an observable TitleImageIdentifier property from this field; it is
    /// assigned only in TryBindingTitleImageIdentifier.
    /// </summary>
    [ObservableProperty]
    private string _titleImageIdentifier;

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
        ILogger logger,
        IServiceProvider serviceProvider,
        IBluetoothAddressResolveService bluetoothAddressResolveService,
        IConnectingDevicePersistanceService connectingDevicePersistanceService)
        : base(carConfigUploader, networkService, backendDataService, carProfilesRepository, serialNumberValidatorService,
            flashlightService, chipModuleManager, objectStorageService, pinContainer, locationService, bluetoothCheckService,
            permissionService, backendDataServiceV2, torlaNorManualUrlService, logger, serviceProvider,
            bluetoothAddressResolveService, connectingDevicePersistanceService)
    {
        _pageLogger = logger;
    }

    /// <summary>
    /// The navigation parameters are ignored; initialization only binds the title image identifier.
    /// </summary>
    public async Task InitializeAsync(IDictionary<string, object> parameters)
    {
        await TryBindingTitleImageIdentifier();
    }

    /// <summary>
    /// Any exception from the session, the repository or the helper is logged and swallowed, so
    /// page initialization never fails and TitleImageIdentifier keeps its previous value.
    /// </summary>
    private async Task TryBindingTitleImageIdentifier()
    {
        try
        {
            var userSession = UserSession;
            var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync();
            TitleImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(userSession, carProfile);
        }
        catch (Exception e)
        {
            _pageLogger.LogError(e, "Failing executing TryBindingTitleImageIdentifier...");
        }
    }

    /// <summary>
    /// Every early return and every exception still reaches the finally block, which closes the
    /// dialog with true; on an exception the catch first closes it with false and shows a generic
    /// error message.
    /// </summary>
    protected override async Task StartConnectingAsync()
    {
        try
        {
            await DialogService.ShowProgressDialogAsync(0, AppResources.StartRegisteringProduct);
            await Task.Delay(500);
            DialogService.LoaderMessage = AppResources.ValidatingAndChecking;
            // Progress is cumulative: each step adds 0.05 to whatever the dialog already shows, so
            // step order determines the displayed value.
            DialogService.Progress += 0.05;
            await Task.Delay(500);
            // The concrete result type (tuning or XLR) and its ModuleGeneration decide which
            // connection branch runs below.
            var serialNumberValidationResult = SerialNumberValidatorService.CheckTorlaNorSerialNumber(SerialNumber);

            // Returns without navigating; the finally block still closes the progress dialog.
            if (!await CheckAllConnectionPrerequisitesAsync(serialNumberValidationResult))
            {
                // Conditions not yet met, stop connection process.
                return;
            }

            await TryDisconnectAllDevices();

            ICarData carData = new CarData(); // Create a dummy instance so that it is possible to create a CarProfile instance anyway.
            // Default mode values; they are replaced with the power-mode constants below for
            // TuningProXlr and GtChip modules.
            var carConfiguration = new CarMappingData
            {
                Eco = TuningConstants.InitialEcoMode,
                Sport = TuningConstants.InitialSportMode,
                Race = TuningConstants.InitialRaceMode
            };

            var tuningSerialNumberValidationResult = serialNumberValidationResult as TuningSerialNumberValidationResult;
            // Taken for any tuning result, or for any result whose generation is HighPerformance,
            // so an XLR result can take this branch and reach the backend lookup.
            if (tuningSerialNumberValidationResult != null || serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.HighPerformance)
            {
                if (tuningSerialNumberValidationResult is { TuningModuleType: TuningModuleType.TuningProXlr or TuningModuleType.GtChip })
                {
                    carConfiguration.Eco = TuningConstants.InitialEcoPowerMode;
                    carConfiguration.Sport = TuningConstants.InitialSportPowerMode;
                    carConfiguration.Race = TuningConstants.InitialRacePowerMode;
                }

                var carDataFromBackendTuple = await GetCarDataFromBackendAsync(serialNumberValidationResult);

                // A null tuple means the backend has no car for this serial number, and the user
                // is sent back to barcode scanning with camera permissions.
                if (carDataFromBackendTuple == null)
                {
                    await DialogService.DisplayMessage(AppResources.Warning, AppResources.NoCarInRCSystem, AppResources.TryAgainButton);
                    await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService);
                    return;
                }

                // Item1 is the car data used for the rest of the flow; Item2 is passed later to
                // GetCarConfigDataAsync.
                carData = carDataFromBackendTuple.Item1;

                await DialogService.DisplayCustomConfirmationMessage("ConnectionReadyPage", "", "", "Ok");

                await ConnectToFirstTorlaNorDeviceAsync(serialNumberValidationResult, carData);

                // For the Old generation only the tuning device is checked, whatever the result
                // type.
                if (serialNumberValidationResult.ModuleGeneration == ModuleGenerationVersion.Old)
                {
                    if (ChipModuleManager.TuningBluetoothDevice == null || ChipModuleManager.TuningBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected)
                    {
                        await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle, AppResources.ConnectionFailed, AppResources.TryAgainButton, true);
                        return;
                    }
                }
                else
                {
                    // Each case checks only the device matching its result type; results of any
                    // other type fall through without a connection check.
                    switch (serialNumberValidationResult)
                    {
                        case TuningSerialNumberValidationResult when ChipModuleManager.TuningBluetoothDevice == null || ChipModuleManager.TuningBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected:
                            await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle, AppResources.ConnectionFailed, AppResources.TryAgainButton, true);
                            return;
                        case XlrSerialNumberValidationResult when ChipModuleManager.XlrBluetoothDevice == null || ChipModuleManager.XlrBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected:
                            await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle, AppResources.ConnectionFailed, AppResources.TryAgainButton, true);
                            return;
                    }
                }

                // XLR results skip the config file entirely and go straight to storing the
                // product.
                if (serialNumberValidationResult is not XlrSerialNumberValidationResult)
                {
                    var configFileInfoTuple = await GetCarConfigDataAsync(carData, SerialNumber, carDataFromBackendTuple.Item2, serialNumberValidationResult);

                    // Item1 reports whether a config file was available and Item2 holds its info
                    // for the upload.
                    if (!configFileInfoTuple.Item1)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.CarConfigFileNA, AppResources.TryAgainButton, true);
                        return;
                    }

                    DialogService.LoaderMessage = AppResources.UploadingNewConfigFile;
                    DialogService.Progress += 0.05;
                    await Task.Delay(500);

                    var progress = new Progress<double>();
                    // The starting value is captured once so that each report replaces, rather
                    // than compounds, the upload share. Example: start 0.30 and a report of 0.4
                    // give 0.30 + 0.4 * 0.5 = 0.50.
                    var initialDialogProgress = DialogService.Progress;
                    progress.ProgressChanged += (_, args) =>
                    {
                        DialogService.Progress = initialDialogProgress + args * 0.5;
                    };

                    var result = await SendConfigFileAsync(configFileInfoTuple.Item2, serialNumberValidationResult, progress);

                    if (!result)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.ConfigUploadFailed, AppResources.TryAgainButton, true);
                        return;
                    }
                }
            }
            else
            {
                // Results reaching this branch never touch the backend, so carData stays the empty
                // instance and the default mode values are kept.
                await DialogService.ShowProgressDialogAsync(0, AppResources.StartRegisteringProduct);
                await ConnectToFirstTorlaNorDeviceAsync(serialNumberValidationResult);

                if (ChipModuleManager.XlrBluetoothDevice == null || ChipModuleManager.XlrBluetoothDevice.Device.State != Plugin.BLE.Abstractions.DeviceState.Connected)
                {
                    await DialogService.DisplayMessage(AppResources.ConnectionErrorTitle, AppResources.ConnectionFailed, AppResources.TryAgainButton, true);
                    return;
                }
            }

            DialogService.LoaderMessage = AppResources.StoringCarData;
            DialogService.Progress += 0.05;
            await Task.Delay(500);

            // Tuning results use the tuning device; every other result uses the XLR device. The
            // same instance is later cast to IBaseBluetoothDevice for storage.
            ICommonChipApi commonChipApi = serialNumberValidationResult is TuningSerialNumberValidationResult ? ChipModuleManager.TuningBluetoothDevice : ChipModuleManager.XlrBluetoothDevice;

            var initialSportMode = TuningConstants.InitialSportMode;
            // Stores the connected device, car data, validation result and mode configuration; a
            // false result aborts before any modes are written to the device.
            var storeResult = await StoreNewProductToLocalStorageAsync((IBaseBluetoothDevice)commonChipApi, carData, serialNumberValidationResult, carConfiguration);

            if (!storeResult)
            {
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.CarDataNotStored, AppResources.TryAgainButton, true);
                return;
            }

            DialogService.LoaderMessage = TranslateManager.TranslateKey("SettingInitialSportMode");
            // Set to an absolute value here, so whatever the earlier increments reached, the bar
            // jumps to 0.95.
            DialogService.Progress = 0.95;
            await Task.Delay(500);
            // Writes the Sport value, or InitialSportMode when none is available, as an int; the
            // flag tells the method whether it is talking to a tuning device.
            await SetInitialDrivingModesAsync(commonChipApi, serialNumberValidationResult is TuningSerialNumberValidationResult, (int)(carConfiguration?.Sport ?? initialSportMode));

            DialogService.Progress = 1;
            await Task.Delay(1000);
            if (serialNumberValidationResult is XlrSerialNumberValidationResult)
            {
                // ToLower makes the prefix test case-insensitive, so a GpGroupId such as "ERC12"
                // leads to RX settings; a null car data or GpGroupId counts as a non-match.
                if (carData?.GpGroupId?.ToLower().StartsWith("erc") == true)
                {
                    await NavigationService.NavigateToAsync(NavigationRootRoutes.RxDriveSettingsRoute, null, true); // Navigate to RX drive settings
                }
                else
                {
                    await NavigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute, null, true); // Navigate to recommended drive settings
                }
            }
            else
            {
                await NavigationService.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute, null, true); // Navigate to recommended drive settings
            }
        }
        catch
        {
            await DialogService.CloseProgressDialogAsync(false);
            await DialogService.DisplayMessage(AppResources.Warning, AppResources.ErrorAddingNewProduct, AppResources.TryAgainButton);
        }
        finally
        {
            await DialogService.CloseProgressDialogAsync(true);
        }
    }


    /// <summary>
    /// Uses the car model only when car data exists and IsGtin is exactly false; a null car data or
    /// any other IsGtin value falls back to the default profile name.
    /// </summary>
    protected override string GetNewProfileName(ISerialNumberValidatorResult serialNumberValidationResult, ICarData carData, string defaultCarProfileName)
    {
        if (carData is null or { IsGtin: not false })
        {
            return defaultCarProfileName;
        }

        return carData.Model;
    }

    /// <summary>
    /// XLR results map to "rx" or "xlr" by the same "erc" prefix rule used for navigation; every
    /// other result type maps to "tuning".
    /// </summary>
    protected override string GetDeviceType(IBaseBluetoothDevice connectedDevice, ICarData carData, ISerialNumberValidatorResult serialNumberValidationResult)
    {
        if (serialNumberValidationResult is XlrSerialNumberValidationResult)
        {
            return carData?.GpGroupId?.ToLower().StartsWith("erc") == true ? "rx" : "xlr";
        }

        return "tuning";
    }


    protected override async Task ConnectToFirstTorlaNorDeviceAsync(
        ISerialNumberValidatorResult serialNumberValidationResult, ICarData carData = null)
    {
        DialogService.LoaderMessage = AppResources.StartScanning;
        DialogService.Progress += 0.05;
        // The prefixes filter scanned devices by name; a result that is neither XLR nor tuning
        // leaves the list empty.
        List<string> namePrefixes = [];
        switch (serialNumberValidationResult)
        {
            case XlrSerialNumberValidationResult:
                namePrefixes.Add("gp pro");
                break;
            case TuningSerialNumberValidationResult:
                namePrefixes.Add("tuning pro");
                break;
        }

        // The PIN is derived from the serial number, stored in PinContainer for later pairing and
        // shown under the loader message.
        var pin = SerialNumberToPinHelper.SerialNumberToPin(SerialNumber);
        PinContainer.Pin = pin;
        DialogService.LoaderMessage = AppResources.Connecting;
        DialogService.Progress += 0.05;
        DialogService.SubMessage = $"{AppResources.Pin}: {pin}";
        // Only XLR results scan for a specific module type; all others pass Unknown along with the
        // result's generation.
        ModuleTypes moduleTypes = serialNumberValidationResult is XlrSerialNumberValidationResult ? ModuleTypes.Xlr : ModuleTypes.Unknown;
        var torlaNorDevices =
            await TryScanningForDevicesAsync(namePrefixes, moduleTypes, serialNumberValidationResult.ModuleGeneration);

        // Devices are tried in scan order and the loop stops at the first successful connection.
        // If none connects, the method returns normally, and the caller detects the failure
        // through the device connection state.
        foreach (var device in torlaNorDevices)
        {
            _logger?.LogError("Trying to connect to: " + device.Device.Name);
            if (await TryToConnectToDeviceWithRetryAsync(device))
            {
                break;
            }
        }
    }
}

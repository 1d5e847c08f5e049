/*
 * Backs a car profile settings page: it takes the profile id from the navigation query, loads that
 * profile from the repository into observable properties, and offers commands to rename the
 * profile, change its avatar, remove registered products, and add or remove a controller or Obd
 * dongle peripheral. ApplyQueryAttributes stores the query dictionary, and every later step reads
 * the profile id from it. OnNavigatedTo first loads the page. Then, when the query carries a
 * scanned controller or dongle serial number, it starts the matching add flow. Adding and removing
 * a peripheral run in a fixed order: a registration or unregistration step on the module, a report
 * to the backend, an update of the locally stored profile, and then a page reload. A failed
 * registration, report or local update shows a warning and ends the flow without reloading.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Types;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Helpers;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.ViewModels.Shared;
using ReportData = TorlaNor.Data.Abstractions.BackendClientV2.Models.ReportData;

namespace TorlaNor.ViewModels
{
    public partial class SmartCarProfileSettingsPageViewModel : BaseViewModel, INavigationAware, IQueryAttributable
    {
        private readonly ICarProfilesRepository _carProfilesRepository;
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;
        private readonly IChipModuleManager _chipModuleManager;
        private readonly IBackendDataServiceV2 _backendService;
        private readonly ITorlaNorManualUrlService _torlaNorManualUrlService;
        private readonly ILogger _logger;
        /// <summary>
        /// Kept so ShowInstallationAndManualMessageAsync can resolve the popup view and its view
        /// model when they are needed, rather than at construction.
        /// </summary>
        private readonly IServiceProvider _services;

        /// <summary>
        /// Filled by LoadPageDataAsync and read by the add flows to get the car id for the manual
        /// URL. It keeps the last loaded profile until the next load succeeds.
        /// </summary>
        protected ICarProfile? SelectedCarProfile;
        /// <summary>
        /// The query dictionary passed in by ApplyQueryAttributes. Commands add keys to this same
        /// instance and pass it on to the scan page. Only ExistingCarProfileSelection tolerates it
        /// being null; the other members index it directly, so ApplyQueryAttributes has to run
        /// before them.
        /// </summary>
        private IDictionary<string, object> _navigateParameters;

        /// <summary>
        /// Generation read from the Rx or Xlr serial number. An Unknown result is stored as Gen1.
        /// </summary>
        [ObservableProperty]
        private ModuleGenerationVersion _xlrModuleGeneration;

        [ObservableProperty]
        private ModuleGenerationVersion _tuningModuleGeneration;

        /// <summary>
        /// True only when the tuning serial resolves to the Xle or Fuel module type.
        /// </summary>
        [ObservableProperty]
        private bool _obdFeatureEnabled;

        /// <summary>
        /// Drives UpdateObdDongle: when true, the command removes the dongle, and when false it
        /// opens the scanner to add one.
        /// </summary>
        [ObservableProperty]
        private bool _hasObd;

        /// <summary>
        /// Drives UpdateController in the same way HasObd drives the dongle command. It is read
        /// from the Rx product when one exists, otherwise from the Xlr product.
        /// </summary>
        [ObservableProperty]
        private bool _hasController;

        /// <summary>
        /// Written only through ChangeDeviceType, so overrides of that method see every change.
        /// </summary>
        [ObservableProperty]
        private CarProfileType _currentModuleType;

        /// <summary>
        /// Toggled by CarProfileEdit. Switching it back to false is what saves the name.
        /// </summary>
        [ObservableProperty]
        private bool _isCarProfileEditable;

        [ObservableProperty]
        private string _carProfileName;

        [ObservableProperty]
        private ImageSource _carProfileAvatarImage;

        /// <summary>
        /// Holds the Rx serial when the profile has an Rx product; otherwise it holds the Xlr
        /// serial or an empty string.
        /// </summary>
        [ObservableProperty]
        private string _serialNumberXlrRx;

        /// <summary>
        /// Also read by SendPeripheralReportToBackendAsync to choose which product the controller
        /// report is built from.
        /// </summary>
        [ObservableProperty]
        private bool _isRx;

        [ObservableProperty]
        private string _serialNumberTuning;

        public SmartCarProfileSettingsPageViewModel(
            ICarProfilesRepository carProfilesRepository,
            ISerialNumberValidatorService serialNumberValidatorService,
            IChipModuleManager chipModuleManager,
            IBackendDataServiceV2 backendService,
            ITorlaNorManualUrlService torlaNorManualUrlService,
            ILogger logger,
            IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _carProfilesRepository = carProfilesRepository;
            _serialNumberValidatorService = serialNumberValidatorService;
            _chipModuleManager = chipModuleManager;
            _backendService = backendService;
            _torlaNorManualUrlService = torlaNorManualUrlService;
            _logger = logger;
            _services = serviceProvider;
        }

        /// <summary>
        /// Hook for derived view models. Because of the equality check, the property is assigned
        /// only when the type actually changes.
        /// </summary>
        protected virtual void ChangeDeviceType(CarProfileType selectedCarProfileType)
        {
            if (CurrentModuleType == selectedCarProfileType)
            {
                return;
            }

            CurrentModuleType = selectedCarProfileType;
        }

        /// <summary>
        /// Returns early and leaves every property as it was when there is no profile id or the
        /// repository finds no profile. The order of the steps matters: both generations must be
        /// set before SetDeviceTypeState runs, and TuningModuleGeneration and ObdFeatureEnabled
        /// must be set before HasObd.
        /// </summary>
        protected virtual async Task LoadPageDataAsync()
        {
            if (!ExistingCarProfileSelection.HasValue)
            {
                return;
            }

            SelectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);

            if (SelectedCarProfile == null)
            {
                return;
            }

            CarProfileName = SelectedCarProfile.ProfileName;
            // Without a tuning product, the serial becomes an empty string, and the generation
            // check below receives that empty string.
            SerialNumberTuning = SelectedCarProfile.HasTuning ? SelectedCarProfile.RegisteredTuningProduct.SerialNumber : string.Empty;

            var moduleGen1 = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(SerialNumberTuning);
            // Unknown falls back to Gen1. For example, a serial the validator cannot classify
            // gives Gen1.
            TuningModuleGeneration = moduleGen1 == ModuleGenerationVersion.Unknown ? ModuleGenerationVersion.Gen1 : moduleGen1;

            // The property pattern matches only a non-null serial. Without one, tuningModuleType
            // stays at default(TuningModuleType).
            var tuningModuleType = SelectedCarProfile?.RegisteredTuningProduct?.SerialNumber is { } serial
                ? Gen2TypeResolver.GetGtsModuleTypeFromSerialNumber(serial)
                : default;

            ObdFeatureEnabled = tuningModuleType == TuningModuleType.Xle || tuningModuleType == TuningModuleType.Fuel;

            // All five conditions must hold. A Gen2 Xle tuning product flagged IsObd gives true,
            // while the same product read as Gen1 gives false.
            HasObd = SelectedCarProfile != null
                     && TuningModuleGeneration == ModuleGenerationVersion.Gen2
                     && ObdFeatureEnabled
                     && SelectedCarProfile.HasTuning
                     && SelectedCarProfile.RegisteredTuningProduct?.IsObd == true;

            // When a profile has both products, the Rx product wins over the Xlr product.
            SerialNumberXlrRx = SelectedCarProfile.HasRx ? SelectedCarProfile.RegisteredRxProduct.SerialNumber : (SelectedCarProfile.HasXlr ? SelectedCarProfile.RegisteredXlrProduct.SerialNumber : string.Empty);
            IsRx = SelectedCarProfile.HasRx;

            var moduleGen2 = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(SerialNumberXlrRx);
            XlrModuleGeneration = moduleGen2 == ModuleGenerationVersion.Unknown ? ModuleGenerationVersion.Gen1 : moduleGen2;

            // Runs only after XlrModuleGeneration is set on the line above, because the mapping
            // depends on it.
            SetDeviceTypeState();

            HasController = SelectedCarProfile.HasRx ? SelectedCarProfile.RegisteredRxProduct.HasController : (SelectedCarProfile.HasXlr ? SelectedCarProfile.RegisteredXlrProduct.HasController : false);
            // Points the avatar at the per-profile path, using the given file name as the default
            // image name.
            CarProfileAvatarImage = CarProfileAvatarManager.GetAvatarPath(ExistingCarProfileSelection.Value,"car_profile_avatar.png");
        }

        /// <summary>
        /// Maps the registered product combination and the generations to a page type. TuningXlr or
        /// TuningRx with a Gen2 Xlr/Rx generation gives TuningRxG2, and with any other generation
        /// gives TuningRX. Every other combination uses the tuning generation: Gen2 gives
        /// StandaloneTuningG2, anything else gives StandaloneTuning.
        /// </summary>
        private void SetDeviceTypeState()
        {
            RegisteredModules registeredType = CarProfileHelpers.GetRegisteredModulesTypes(SelectedCarProfile);

            CarProfileType carProfileType = registeredType == RegisteredModules.TuningXlr || registeredType == RegisteredModules.TuningRx
                ? XlrModuleGeneration == ModuleGenerationVersion.Gen2 ? CarProfileType.TuningRxG2 : CarProfileType.TuningRX
                : TuningModuleGeneration == ModuleGenerationVersion.Gen2 ? CarProfileType.StandaloneTuningG2 : CarProfileType.StandaloneTuning;

            ChangeDeviceType(carProfileType);
        }
        /// <summary>
        /// Removes one product after the user confirms. deviceType must be "tuning", "rx" or "xlr";
        /// any other value deletes nothing, but the profile is still saved and re-read. The profile
        /// is re-read by ExistingCarProfileSelection, not by the passed object. When no tuning, Xlr
        /// or Rx product remains, the whole profile is deleted and the app navigates to the profile
        /// list. Otherwise the page reloads.
        /// </summary>
        private async Task ExecuteProductRemoval(ICarProfile carProfile, string deviceType)
        {
            bool deleteConfirmation = await DialogService.DisplayConfirmationMessage(AppResources.Delete, AppResources.CarProfileProductDeleteConfirmation, true);

            if (deleteConfirmation)
            {
                if (deviceType == "tuning")
                {
                    carProfile.DeleteTuning();
                }
                else if (deviceType == "rx")
                {
                    carProfile.DeleteRx();
                }
                else if (deviceType == "xlr")
                {
                    carProfile.DeleteXlr();
                }

                await _carProfilesRepository.UpdateCarProfileAsync(carProfile);
                ICarProfile refreshCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);

                if (!refreshCarProfile.IsTuningRegistered() && !refreshCarProfile.IsXlrRegistered() && !refreshCarProfile.IsRxRegistered())
                {
                    await _carProfilesRepository.DeleteCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                    await NavigationService.NavigateToAsync(NavigationRootRoutes.CarProfilesRoute);
                }
                else
                {
                    await LoadPageDataAsync();
                }
            }
        }

        /// <summary>
        /// A null photo, as when the picker was cancelled, resets the avatar to the default path
        /// and writes nothing. Otherwise the picked file is copied over the profile's avatar file.
        /// </summary>
        private async Task LoadPhotoAsync(FileResult photo)
        {
            var currentCarProfileAvatarPath = CarProfileAvatarManager.GetAvatarFullPath(ExistingCarProfileSelection.Value);

            if (photo == null)
            {
                // The cast reads the same value as ExistingCarProfileSelection.Value and throws in
                // the same way when no id is present.
                CarProfileAvatarImage = CarProfileAvatarManager.GetAvatarPath((int)ExistingCarProfileSelection, "car_profile_avatar.png");
                return;
            }

            await using var stream = await photo.OpenReadAsync();

            // File.Create truncates an existing file, so no bytes from the old avatar remain
            // after the copied data.
            await using var newStream = File.Create(currentCarProfileAvatarPath);
            await stream.CopyToAsync(newStream);

            // The file path string reaches the ImageSource property through MAUI's implicit
            // string-to-ImageSource conversion.
            CarProfileAvatarImage = currentCarProfileAvatarPath;
        }

        /// <summary>
        /// Builds and sends an installation report for the main product the peripheral belongs to.
        /// A non-null peripheralSerialNumber marks an added peripheral, and null marks a removal.
        /// For example, Rx with serial "C1" gives IsController true and ControllerNumber "C1",
        /// while Tuning with null gives IsObd false and an empty DongleNumber. The report is keyed
        /// by the main product's serial, not the peripheral's. Any exception is logged and turned
        /// into false.
        /// </summary>
        private async Task<bool> SendPeripheralReportToBackendAsync(string peripheralSerialNumber, PeripheralType peripheralType, CancellationToken cancellationToken)
        {
            try
            {
                // Read with its products, since the report is built from the registered product.
                var selectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value, loadProducts: true);
                IRegisteredProduct registeredProduct = null;

                if (peripheralType == PeripheralType.Rx)
                {
                    // For Rx, IsRx from the last page load decides between the Rx product and the
                    // Xlr product. Without either, the product stays null.
                    registeredProduct = IsRx ? selectedCarProfile.RegisteredRxProduct : (selectedCarProfile.HasXlr ? selectedCarProfile?.RegisteredXlrProduct : null);
                }
                else if (peripheralType == PeripheralType.Tuning)
                {
                    registeredProduct = selectedCarProfile.RegisteredTuningProduct;
                }

                // Also covers peripheral types other than Rx and Tuning, which never get a
                // product.
                if (registeredProduct == null)
                    return false;

                var reportData = new ReportData()
                {
                    MId = -1,
                    User = "",
                    SoftwareFileName = registeredProduct.SoftwareFileName,
                    Cable = "",
                    TuningChip = new TuningChip
                    {
                        SerialNumber = registeredProduct.SerialNumber,
                        ChipType = registeredProduct.ChipId,
                        VehicleId = registeredProduct.CarId,
                        Gtin = registeredProduct.Gtin,
                        IsObd = peripheralType == PeripheralType.Tuning && peripheralSerialNumber != null,
                        DongleNumber = peripheralType == PeripheralType.Tuning ? peripheralSerialNumber ?? "" : "",
                        IsController = peripheralType == PeripheralType.Rx && peripheralSerialNumber != null,
                        ControllerNumber = peripheralType == PeripheralType.Rx ? peripheralSerialNumber ?? "" : "",
                    },
                    ErrorMessage = null,
                    FirmwareName = "",
                    ProgrammingSuccessful = true,
                    TimeStamp = DateTime.UtcNow
                };

                // The result is whatever the backend service returns, so false here stops the
                // caller's flow before the local update.
                var isSent = await _backendService.SendSoftwareInstallationReportAsync(registeredProduct.SerialNumber, reportData, cancellationToken);
                return isSent;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Sets HasController on the Rx product, or on the Xlr product when there is no Rx, and
        /// saves the profile. It returns false when neither product exists or an exception is
        /// thrown; otherwise it returns the repository's result.
        /// </summary>
        private async Task<bool> UpdateControllerToLocalCarProfileAsync(bool isAdding, CancellationToken cancellationToken)
        {
            try
            {
                var selectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                IRegisteredProduct? targetProduct = null;
                if (selectedCarProfile.HasRx)
                {
                    targetProduct = selectedCarProfile.RegisteredRxProduct;
                }
                else if(selectedCarProfile.HasXlr)
                {
                    targetProduct = selectedCarProfile.RegisteredXlrProduct;
                }

                if(targetProduct == null)
                {
                    return false;
                }

                targetProduct.HasController = isAdding;

                var result = await _carProfilesRepository.UpdateCarProfileAsync(selectedCarProfile, cancellationToken);
                return result;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the controller update, but only the tuning product can carry the Obd
        /// flag. A profile without tuning returns false and saves nothing.
        /// </summary>
        private async Task<bool> UpdateObdDongleToLocalCarProfileAsync(bool isAdding, CancellationToken cancellationToken)
        {
            try
            {
                var selectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                IRegisteredProduct? targetProduct = null;
                if (selectedCarProfile.HasTuning)
                {
                    targetProduct = selectedCarProfile.RegisteredTuningProduct;
                }
                

                if (targetProduct == null)
                {
                    return false;
                }

                targetProduct.IsObd = isAdding;

                var result = await _carProfilesRepository.UpdateCarProfileAsync(selectedCarProfile, cancellationToken);
                return result;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Reads CalibrationExecuted from the Rx product, or from the Xlr product when there is no
        /// Rx. It returns false when neither exists or the read throws.
        /// </summary>
        private async Task<bool> CalibrationExecutedOnActiveXlrRxProduct(CancellationToken cancellationToken = default)
        {
            try
            {
                var selectedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                IRegisteredProduct? targetProduct = null;
                if (selectedCarProfile.HasRx)
                {
                    targetProduct = selectedCarProfile.RegisteredRxProduct;
                }
                else if (selectedCarProfile.HasXlr)
                {
                    targetProduct = selectedCarProfile.RegisteredXlrProduct;
                }

                if (targetProduct == null)
                {
                    return false;
                }

                return targetProduct.CalibrationExecuted;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Both commands are awaited before their results are combined, so the save still runs when
        /// disabling returns false. If the disable command throws, the save is skipped and the
        /// method returns false.
        /// </summary>
        private async Task<bool> ExecuteUnRegisterControllerCommandsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                bool disableControllerCommandResult = await _chipModuleManager.XlrBluetoothDevice.DisableControllerPeripheralAsync(cancellationToken);
                bool isSaveSmartConfigSuccessful = await _chipModuleManager.XlrBluetoothDevice.SaveSmartConfigurationAsync(cancellationToken);

                return disableControllerCommandResult && isSaveSmartConfigSuccessful;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Same two-step sequence as the controller version, sent to the tuning Bluetooth device
        /// instead of the Xlr one.
        /// </summary>
        private async Task<bool> ExecuteUnRegisterObdDongleCommandsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                bool disableObdDongleCommandResult = await _chipModuleManager.TuningBluetoothDevice.DisableObdDonglePeripheralAsync(cancellationToken);
                bool isSaveSmartConfigSuccessful = await _chipModuleManager.TuningBluetoothDevice.SaveSmartConfigurationAsync(cancellationToken);

                return disableObdDongleCommandResult && isSaveSmartConfigSuccessful;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                return false;
            }
        }

        /// <summary>
        /// Shows the installation popup with the manual URL and then the connection-ready prompt
        /// before touching the module. The token source created below gives one 10000 ms budget to
        /// registration, report and local update together, so time spent in registration shortens
        /// what is left for the later steps. Each failure shows a warning and returns without
        /// reloading. Only full success reloads the page.
        /// </summary>
        private async Task AddNewControllerAsync(string newControllerSerialNumber)
        {
            var carId = SelectedCarProfile.HasRx ? SelectedCarProfile.RegisteredRxProduct.CarId : SelectedCarProfile.HasXlr ? SelectedCarProfile.RegisteredXlrProduct.CarId : string.Empty;
            var manualUrl = _torlaNorManualUrlService.GetManualUrl(carId, newControllerSerialNumber, null);
            await ShowInstallationAndManualMessageAsync(true, manualUrl);
            await DialogService.DisplayCustomConfirmationMessage( "ConnectionReadyPage", "", "", "Ok", false, false);
            using CancellationTokenSource? registrationCancellationTokenSource = new CancellationTokenSource();
            registrationCancellationTokenSource.CancelAfter(10000);
            // -1 is passed as the profile id when the query holds none.
            bool isControllerPeripheralRegisterSuccessful = await PeripheralsRegistrationHelpers.ExecuteControllerRegistrationAsync(_chipModuleManager, _carProfilesRepository,
                    ExistingCarProfileSelection ?? -1, _logger, registrationCancellationTokenSource.Token);

            if (!isControllerPeripheralRegisterSuccessful)
            {
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewControllerFailedMessage, AppResources.TryAgainButton, true);
                return;
            }
            
            bool isReportSent = await SendPeripheralReportToBackendAsync(newControllerSerialNumber, PeripheralType.Rx, registrationCancellationTokenSource.Token);

            if (!isReportSent)
            {
                // report failed in reporting
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewControllerSendReportFailedMessage, AppResources.TryAgainButton, true);
                return;
            }

            var isControllerUpdated = await UpdateControllerToLocalCarProfileAsync(true, registrationCancellationTokenSource.Token);

            if (!isControllerUpdated)
            {
                // report failed in updating local car profile
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewControllerFailedMessage, AppResources.TryAgainButton, true);
                return;
            }

            await LoadPageDataAsync();
        }

        /// <summary>
        /// Each call gets its own 5000 ms budget. Exceptions are logged and reported as false, so
        /// the caller's retry loop keeps going.
        /// </summary>
        private async Task<bool> TryObdRegistrationAsync()
        {
            try
            {
                using var obdRegistrationCancellationToken = new CancellationTokenSource();
                obdRegistrationCancellationToken.CancelAfter(5000);

                return await PeripheralsRegistrationHelpers.ExecuteObdDongleRegistrationAsync(_chipModuleManager, _logger, obdRegistrationCancellationToken.Token);
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
            }

            return false;
        }

        /// <summary>
        /// Shows the manual and connection prompts, then tries connecting up to three times and
        /// shows a failure message after each failed try. The loop ends on the first success or
        /// after the third failure. In both cases the flow continues to the 10000 ms registration
        /// below, and that result decides whether to go on. For example, if try 1 fails and try 2
        /// succeeds, one message is shown before the final registration.
        /// </summary>
        private async Task AddNewObdDongleAsync(string newObdDongleSerialNumber)
        {
            var carId = SelectedCarProfile.HasTuning ? SelectedCarProfile.RegisteredTuningProduct.CarId : string.Empty;
            var manualUrl = _torlaNorManualUrlService.GetManualUrl(carId, newObdDongleSerialNumber, null);

            await ShowInstallationAndManualMessageAsync(true, manualUrl);
            await DialogService.DisplayCustomConfirmationMessage("ConnectionReadyPage", "", "", "Ok", false, false);

            const int maxAttempts = 3;

            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                if (await TryObdRegistrationAsync())
                {
                    break;
                }

                await DialogService.DisplayMessage(AppResources.ConnectingToObdDongleFailedTitle, AppResources.ConnectingToObdDongleFailedText, AppResources.TryAgainButton, true);
            }

            using CancellationTokenSource? registrationCancellationTokenSource = new CancellationTokenSource();
            registrationCancellationTokenSource.CancelAfter(10000);
            bool isObdDonglePeripheralRegisterSuccessful = await PeripheralsRegistrationHelpers.ExecuteObdDongleRegistrationAsync(_chipModuleManager,
                    _logger, registrationCancellationTokenSource.Token);

            if (!isObdDonglePeripheralRegisterSuccessful)
            {
                // wise registration failed
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewObdDongleFailedMessage, AppResources.TryAgainButton, true);
                return;
            }

            // Uses the same token as the registration, so the report and the local update share
            // what remains of the 10 s budget.
            var isReportSent = await SendPeripheralReportToBackendAsync(newObdDongleSerialNumber, PeripheralType.Tuning, registrationCancellationTokenSource.Token);

            if (!isReportSent)
            {
                // report failed in reporting
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewObdDongleSendReportFailedMessage, AppResources.TryAgainButton, true);
                return;
            }

            var isObdDongleUpdated = await UpdateObdDongleToLocalCarProfileAsync(true, registrationCancellationTokenSource.Token);

            if (!isObdDongleUpdated)
            {
                // report failed in updating local car profile
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.AddNewObdDongleFailedMessage, AppResources.TryAgainButton, true);
                return;
            }

            await LoadPageDataAsync();
        }

        /// <summary>
        /// Resolves the keyed installation popup and its view model from the container. If either
        /// one is not registered, the method returns without showing anything, and the caller goes
        /// on to its next prompt.
        /// </summary>
        private async Task ShowInstallationAndManualMessageAsync(bool isDownloadButtonVisible, string url)
        {
            var popUp = _services.GetKeyedService<ICustomPopupDialogView>("InstallationReadyPage");
            var vm = _services.GetService<IInstallationReadyPageViewModel>();

            if (popUp is null || vm is null)
            {
                return;
            }

            vm.TorlaNorManualUrl = url;
            popUp.ViewModel = vm as ICustomPopupDialogViewModel;
            await DialogService.DisplayCustomConfirmationMessage(popUp, true);
        }

        /// <summary>
        /// Runs unregistration on the Xlr device, then the removal report (null serial), then the
        /// local flag update, all under one 10000 ms budget. Each failure shows a warning and
        /// returns false. The caller reloads the page only on true.
        /// </summary>
        private async Task<bool> RemoveControllerAsync()
        {
            using CancellationTokenSource? registrationCancellationTokenSource = new CancellationTokenSource();
            registrationCancellationTokenSource.CancelAfter(10000);
            bool unRegisterControllerCommandSuccess = await ExecuteUnRegisterControllerCommandsAsync(registrationCancellationTokenSource.Token);
            if (!unRegisterControllerCommandSuccess)
            {
                // command failed in gateway
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveControllerFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            bool isReportSent = await SendPeripheralReportToBackendAsync(null, PeripheralType.Rx, registrationCancellationTokenSource.Token);

            if (!isReportSent)
            {
                // report failed in reporting
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveControllerSendReportFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            var isControllerUpdated = await UpdateControllerToLocalCarProfileAsync(false, registrationCancellationTokenSource.Token);

            if (!isControllerUpdated)
            {
                // report failed in updating local stored car profile
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveControllerFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The Obd dongle counterpart of RemoveControllerAsync, acting on the tuning device and the
        /// tuning product.
        /// </summary>
        private async Task<bool> RemoveOdbDongleAsync()
        {
            using CancellationTokenSource? registrationCancellationTokenSource = new CancellationTokenSource();
            registrationCancellationTokenSource.CancelAfter(10000);
            bool unRegisterObdDongleCommandSuccess = await ExecuteUnRegisterObdDongleCommandsAsync(registrationCancellationTokenSource.Token);
            if (!unRegisterObdDongleCommandSuccess)
            {
                // command failed in gateway
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveObdDongleFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            bool isReportSent = await SendPeripheralReportToBackendAsync(null, PeripheralType.Tuning, registrationCancellationTokenSource.Token);

            if (!isReportSent)
            {
                // report failed in reporting
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveObdDongleSendReportFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            var isObdDongleUpdated = await UpdateObdDongleToLocalCarProfileAsync(false, registrationCancellationTokenSource.Token);

            if (!isObdDongleUpdated)
            {
                // report failed in updating local stored car profile
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.RemoveObdDongleFailedMessage, AppResources.TryAgainButton);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With a null or empty deviceType, it removes the first registered product in the order
        /// tuning, Xlr, Rx, or navigates to serial entry when none is registered. The type checks
        /// that follow cannot then match. "tuning" removes the tuning product or opens the scanner
        /// to add one. "xlr" removes the Rx product first, then the Xlr product, or opens the
        /// scanner. Any other value does nothing.
        /// </summary>
        private async Task UpdateProduct(ICarProfile selectedCarProfile, string deviceType)
        {
            if (selectedCarProfile != null)
            {
                if (String.IsNullOrEmpty(deviceType))
                {
                    if (selectedCarProfile != null && selectedCarProfile.IsTuningRegistered())
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "tuning");
                    }
                    else if (selectedCarProfile != null && selectedCarProfile.IsXlrRegistered())
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "xlr");
                    }
                    else if (selectedCarProfile != null && selectedCarProfile.IsRxRegistered())
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "rx");
                    }
                    else
                    {
                        await NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute);
                    }
                }

                if (deviceType == "tuning")
                {
                    if (selectedCarProfile.HasTuning)
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "tuning");
                    }
                    else
                    {
                        // The shared query dictionary goes to the scanner as-is, so keys added
                        // earlier by other commands travel with it.
                        await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService, _navigateParameters);
                    }
                }
                else if (deviceType == "xlr")
                {
                    if (selectedCarProfile.HasRx)
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "rx");
                    }
                    else if (selectedCarProfile.HasXlr)
                    {
                        await ExecuteProductRemoval(selectedCarProfile, "xlr");
                    }
                    else
                    {
                        await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService, _navigateParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Blocked in demo mode. With a dongle present it confirms, removes and reloads on success.
        /// Without one it opens the scanner.
        /// </summary>
        [RelayCommand]
        private async Task UpdateObdDongle()
        {
            await ExecuteAsBusy(
                async () =>
                {
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
                        return;
                    }

                    if (HasObd)
                    {
                        var confirmation = await DialogService.DisplayConfirmationMessage(AppResources.Delete, AppResources.DeleteOdbDongleConfirmation, true);

                        if (confirmation)
                        {
                            var successedToRemove = await RemoveOdbDongleAsync();

                            if (successedToRemove)
                            {
                                await LoadPageDataAsync();
                            }
                        }
                    }
                    else
                    {
                        // The key is added only when absent, because IDictionary.Add throws on a
                        // duplicate key, and the command can run more than once on the same
                        // dictionary.
                        if (!_navigateParameters.ContainsKey(NavigationParameterKeys.GetObdDongleSerialNumber))
                        {
                            _navigateParameters.Add(NavigationParameterKeys.GetObdDongleSerialNumber, null);
                        }

                        await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService, _navigateParameters);
                    }
                }
            );
        }

        /// <summary>
        /// Re-reads the profile so UpdateProduct decides on stored data rather than the loaded
        /// properties. A failed read shows the load error message. The demo check sits outside the
        /// try, so its dialog is not caught here.
        /// </summary>
        [RelayCommand]
        private async Task UpdateProduct(string deviceType)
        {
            await ExecuteAsBusy(
                async () =>
                {
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
                        return;
                    }

                try
                {
                    if (!ExistingCarProfileSelection.HasValue)
                        return;

                    var result = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);

                    if (result != null)
                    {
                        await UpdateProduct(result, deviceType);
                    }
                }
                catch (Exception)
                {
                    await DialogService.DisplayMessage(AppResources.Warning, AppResources.ErrorLoadingCarProfiles, AppResources.OkMessage);
                }
            });
        }

        /// <summary>
        /// Controller counterpart of UpdateObdDongle. The same confirm-remove-reload path is used
        /// when a controller exists, and the scanner path otherwise.
        /// </summary>
        [RelayCommand]
        private async Task UpdateController()
        {
            await ExecuteAsBusy(
                async () =>
                {
                    if (UserSession.IsInDemoMode)
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.NotSupportedInDemoMode, AppResources.CloseButton);
                        return;
                    }

                    if (HasController)
                    {
                        var confirmation = await DialogService.DisplayConfirmationMessage(AppResources.Delete, AppResources.CarProfileProductDeleteConfirmation, true);

                        if (confirmation)
                        {
                            var successedToRemove = await RemoveControllerAsync();

                            if (successedToRemove)
                            {
                                await LoadPageDataAsync();
                            }
                        }
                    }
                    else
                    {
                        // Added only once for the same reason as the dongle key, since Add throws
                        // on a duplicate.
                        if (!_navigateParameters.ContainsKey(NavigationParameterKeys.GetControllerSerialNumber))
                        {
                            _navigateParameters.Add(NavigationParameterKeys.GetControllerSerialNumber, null);
                        }

                        await NavigationHelpers.NavigateWithCameraPermissionsAsync(NavigationRootRoutes.ScanBarCodeRoute, NavigationService, _navigateParameters);
                    }
                }
            );
        }

        /// <summary>
        /// Parameters that are not a CarProfileType are ignored. The method completes
        /// synchronously.
        /// </summary>
        [RelayCommand]
        private Task ChangeDevice(object carProfileTypeParam)
        {
            if (carProfileTypeParam is CarProfileType carProfileType)
            {
                ChangeDeviceType(carProfileType);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The first call only enables editing. The next call saves the entered name, using the
        /// YourCar resource when the name is empty, and reloads the page. Nothing is saved without
        /// a profile id or when the profile cannot be found.
        /// </summary>
        [RelayCommand]
        private async Task CarProfileEdit()
        {
            IsCarProfileEditable = !IsCarProfileEditable;

            if (!IsCarProfileEditable)
            {
                if (ExistingCarProfileSelection.HasValue)
                {
                    var editedCarProfile = await _carProfilesRepository.GetCarProfileByIdAsync(ExistingCarProfileSelection.Value);
                    if (editedCarProfile is null)
                    {
                        return;
                    }
                    editedCarProfile.ProfileName = !string.IsNullOrEmpty(CarProfileName) ? CarProfileName : AppResources.YourCar;
                    await _carProfilesRepository.UpdateCarProfileAsync(editedCarProfile);

                    await LoadPageDataAsync();
                }
            }
        }

        /// <summary>
        /// All exceptions are swallowed here, including those thrown while copying the file in
        /// LoadPhotoAsync, so a failed pick or copy leaves the avatar unchanged.
        /// </summary>
        [RelayCommand]
        private async Task ChangeCarProfileAvatar()
        {
            await ExecuteAsBusy(
                async () =>
                {
                    try
                    {
                        // PickPhotoAsync returns null when the user cancels, and LoadPhotoAsync
                        // then restores the default avatar.
                        var photo = await MediaPicker.PickPhotoAsync();
                        await LoadPhotoAsync(photo);
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // picking photo not supported
                    }
                    catch (PermissionException)
                    {
                        // user has not granted permissions
                    }
                    catch
                    {
                        // other un-expected exception
                    }

                }
            );
        }

        /// <summary>
        /// Null when the dictionary is null or has no profile id key. The (int?) unboxing works for
        /// a boxed int or a null value and throws InvalidCastException for any other type.
        /// </summary>
        protected int? ExistingCarProfileSelection => _navigateParameters?.ContainsKey(NavigationParameterKeys.SelectedCarProfileId) ?? false
            ? (int?)_navigateParameters[NavigationParameterKeys.SelectedCarProfileId]
            : null;

        public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
        {
        }

        /// <summary>
        /// Being async void, it catches everything itself, logs it, and shows the load error.
        /// Loading comes first so SelectedCarProfile is set before an add flow reads it. The
        /// controller key is checked before the dongle key, so when both are present only the
        /// controller is handled. A null value under either key makes ToString throw, and this
        /// method then shows the error message.
        /// </summary>
        public async void OnNavigatedTo(NavigatedToEventArgs parameters)
        {
            try
            {
                await LoadPageDataAsync();

                if (_navigateParameters.ContainsKey(NavigationParameterKeys.ControllerSerialNumber))
                {
                    var value = _navigateParameters[NavigationParameterKeys.ControllerSerialNumber].ToString();
                    var isSerialValid = _serialNumberValidatorService.IsValidControllerSerialNumber(value);

                    if (isSerialValid)
                    {
                        await AddNewControllerAsync(value);
                    }
                    else
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.ControllerSerialNumberValidMessage, AppResources.OkMessage);
                        return;
                    }
                }
                else if (_navigateParameters.ContainsKey(NavigationParameterKeys.ObdDongleSerialNumber))
                {
                    var value = _navigateParameters[NavigationParameterKeys.ObdDongleSerialNumber].ToString();
                    var isSerialValid = _serialNumberValidatorService.IsValidObdDongleSerialNumber(value);

                    // A serial that fails validation or is null gets the invalid-serial message
                    // instead of the add flow.
                    if (isSerialValid && value != null)
                    {
                        await AddNewObdDongleAsync(value);
                    }
                    else
                    {
                        await DialogService.DisplayMessage(AppResources.Warning, AppResources.ObdDongleSerialNumberValidMessage, AppResources.OkMessage);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error reporting");
                await DialogService.DisplayMessage(AppResources.Warning, AppResources.ErrorLoadingCarProfiles, AppResources.OkMessage);
            }
        }

        /// <summary>
        /// Keeps the framework's dictionary itself rather than a copy, so the keys the commands add
        /// later live in this same instance.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            _navigateParameters = query;
        }
    }
}

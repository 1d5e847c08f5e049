/*
 * Runs the car configuration upgrade for the active car profile and drives a progress dialog
 * through fixed stages. It reads the registered tuning product from the profile and fetches its
 * software data from one of two backend services, chosen by the serial number's generation. It
 * then reads the config name on the Bluetooth device, with retries, and uploads the backend's
 * config only when the two names differ and the user confirms. The dialog is closed before each
 * status is returned. Any exception outside the upload step is sent to crash tracking and yields
 * Undefined.
 */
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Data;

using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;

using static TorlaNor.Common.Maui.Localization.TranslateManager;
using TorlaNor.Data.BackendClient.V2;

namespace TorlaNor.Common.Maui.Services;

/// <summary>
/// No per-run state is kept in fields, so each call to CarConfigUpgradeAsync starts again from the
/// currently active car profile.
/// </summary>
public class CarConfigUpgradeFacade : ICarConfigUpgradeFacade
{
    private readonly IChipModuleManager _chipModuleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    private readonly IBackendDataService _backendDataService;
    private readonly IBackendDataServiceV2 _backendDataServiceV2;
    private readonly IDialogService _dialogService;
    private readonly ICarConfigUploader _carConfigUploader;
    private readonly ISerialNumberValidatorService _serialNumberValidatorService;
    /// <summary>
    /// Every log call uses null-conditional access, so a null logger only turns logging off.
    /// </summary>
    private readonly ILogger? _logger;

    /// <summary>
    /// This pause keeps the last loader message on screen before the dialog closes, and it spaces
    /// out the config-name retries.
    /// </summary>
    const int DelayMilliSec = 500;

    public CarConfigUpgradeFacade(IChipModuleManager chipModuleManager,
                                    ICarProfilesRepository carProfilesRepository,
                                    IBackendDataService backendDataService,
                                    IBackendDataServiceV2 backendDataServiceV2,
                                    IDialogService dialogService,
                                    ICarConfigUploader carConfigUploader,
                                    ISerialNumberValidatorService serialNumberValidatorService,
                                    ILogger logger)
    {
        _chipModuleManager = chipModuleManager;
        _carProfilesRepository = carProfilesRepository;
        _backendDataService = backendDataService;
        _backendDataServiceV2 = backendDataServiceV2;
        _dialogService = dialogService;
        _carConfigUploader = carConfigUploader;
        _serialNumberValidatorService = serialNumberValidatorService;
        _logger = logger;
    }

    /// <summary>
    /// Missing data is reported by throwing ArgumentNullException, which the outer catch turns into
    /// Undefined after closing the dialog. The expected outcomes (no device name, names equal, user
    /// declines, upload result) return their own statuses.
    /// </summary>
    public async Task<CarConfigUpgradeStatus> CarConfigUpgradeAsync()
    {
        try
        {
            #region  Progress 0-10%
            // Start Progress 0-10%
            await _dialogService.ShowProgressDialogAsync(0, TranslateKey("StartCheckingForNewUpdates"));
            _dialogService.Progress = 0.05;
            _dialogService.LoaderMessage = TranslateKey("StartingCarConfigUpload");

            var carProfile = await _carProfilesRepository.GetActiveCarProfileAsync();
            if (carProfile is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: Default Car Profile is null.");
            if (carProfile.RegisteredTuningProduct is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice is null.");
            if (carProfile.RegisteredTuningProduct.CarId is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice.CarId is null.");
            if (carProfile.RegisteredTuningProduct.SerialNumber is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice.SerialNumber is null for CarId: {carProfile.RegisteredTuningProduct.CarId}.");

            var serialNumber = carProfile.RegisteredTuningProduct.SerialNumber;
            var carId = carProfile.RegisteredTuningProduct.CarId;
            var defaultTuningDevice = carProfile.RegisteredTuningProduct;

            //Query BackendApi for CarName etc.
            _dialogService.Progress = 0.1;
            _dialogService.LoaderMessage = TranslateKey("GettingCarData");

            // A null result is treated as fatal and ends in the outer catch. The Gen1 service can
            // return null, and so can the V2 path when its 10-second budget runs out between its
            // two calls.
            var carConfigFileData = await GetCarSoftwareDataFromBackendAsync(defaultTuningDevice);
            if (carConfigFileData is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData for CarId: {carId} and SerialNumber: {serialNumber} is null.");
            #endregion

            #region Progress 10-40%


            _dialogService.Progress = 0.3;
            _dialogService.LoaderMessage = TranslateKey("Connecting");

            //Connect to config upgrade module
            if (_chipModuleManager.TuningBluetoothDevice is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: LiveConnection to device is null.");

            // This makes three attempts of up to 3 seconds each, half a second apart. Null means
            // no attempt produced a non-empty name.
            var deviceConfigName = await GetConfigNameWithRetry(_chipModuleManager.TuningBluetoothDevice, 3);
            // A device that never reports its config name ends the run as
            // NoCarConfigDownloadNeeded rather than as an error, and nothing is uploaded.
            if(deviceConfigName is null)
            {
                _dialogService.Progress = 1;
                _dialogService.LoaderMessage = TranslateKey("CouldNotGetConfigNameFromDevice");
                await Task.Delay(DelayMilliSec);
                await _dialogService.CloseProgressDialogAsync();

                return CarConfigUpgradeStatus.NoCarConfigDownloadNeeded;
            }
            // Delays
            await Task.Delay(2000);
            #endregion

            #region Progress 40-50%
            if (deviceConfigName is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: ConfigNameOnDevice is null. Related info: CarId: {carId}, SerialNumber: {serialNumber}.");
            if (carConfigFileData.Software is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software is null. Related info: CarId: {carId}, SerialNumber: {serialNumber}.");
            if (carConfigFileData.Software.ConfigFileName is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software.ConfigFileName is null. Related info: CarId: {carId}, SerialNumber: {serialNumber}.");

            var roccoConfigName = carConfigFileData.Software.ConfigFileName;
            //Compare configName
            _dialogService.Progress = 0.4;
            _dialogService.LoaderMessage = TranslateKey("CheckingConfigName");

            // This is ordinal string equality, so an exact match means the device already holds
            // the backend's config. For example, "A" and "a" count as different and lead on to the
            // upload prompt.
            if (deviceConfigName == roccoConfigName)
            {
                _dialogService.Progress = 1;
                _dialogService.LoaderMessage = TranslateKey("NoUpdatesForYourCar");
                await Task.Delay(DelayMilliSec);

                await _dialogService.CloseProgressDialogAsync();

                return CarConfigUpgradeStatus.NoUpdatesForYourCar;
            }
            #endregion

            #region Progress 45%
            // The dialog is closed before the confirmation prompt and reopened at 45% only if the
            // user agrees. Declining returns with no dialog left open.
            await _dialogService.CloseProgressDialogAsync();

            //User decision to update
            var isUserAllowingToContinueConfigUpload = await _dialogService.DisplayConfirmationMessage(TranslateKey("ConfigUploadTitle"), TranslateKey("ConfigUploadConfirmation"));

            if (!isUserAllowingToContinueConfigUpload)
            {
                return CarConfigUpgradeStatus.NoCarConfigDownloadNeeded;
            }

            await _dialogService.ShowProgressDialogAsync(0.45, TranslateKey("ConfigUploadStartedWait"));
            #endregion

            #region Progress 45-Xx%
            if (carConfigFileData.Software.ConfigFileContent is null) throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software.ConfigFile is null. Related info: CarId: {carId}, SerialNumber: {serialNumber}.");

            _dialogService.Progress = 0.5;
            _dialogService.LoaderMessage = TranslateKey("ConfigUploadStartedWait");

            var progress = new Progress<double>();
            // This is read once, after Progress was set to 0.5, so uploader fractions map linearly
            // onto the dialog. A reported 0.5 gives 0.5 + 0.5 × 0.35 = 0.675, and 1.0 gives 0.85.
            var initialDialogProgress = _dialogService.Progress;

            progress.ProgressChanged += (_, args) =>
            {
                _dialogService.Progress = initialDialogProgress + args * 0.35;
            };

            CarConfigUploadStatus configUploadResult;
            try
            {
                // The token fires after three minutes. Any exception the uploader throws is
                // handled in the catch below rather than in the outer one.
                using var uploadCarConfigCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(3));
                configUploadResult = await _carConfigUploader.UploadCarConfiguration(_chipModuleManager.TuningBluetoothDevice,
                                                                                                                carConfigFileData.Software.ConfigFileContent,
                                                                                                                carConfigFileData.Software.ConfigFileName,
                                                                                                                progress,
                                                                                                                true,
                                                                                                                uploadCarConfigCancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                // Unlike the outer catch, this path logs the error and shows the user an error
                // message box before returning CarConfigDownloadFailure.
                _logger?.LogError(ex, "Exception in UploadCarConfiguration");
                Crashes.TrackError(ex);
                await _dialogService.CloseProgressDialogAsync();
                // The dialog text pairs the upload title with the generic error message.
                await _dialogService.DisplayMessage(TranslateKey("ConfigUploadTitle"), TranslateKey("FinishedWithErrors"));
                return CarConfigUpgradeStatus.CarConfigDownloadFailure;
            }
            #endregion

            #region Return Status
            // Successful maps to CarConfigSuccessfullyDownloaded. Every uploader status other than
            // the two listed falls to default and is reported as CarConfigDownloadFailure.
            switch (configUploadResult)
            {
                case CarConfigUploadStatus.Successful:
                    _dialogService.Progress = 1;
                    _dialogService.LoaderMessage = TranslateKey("Finishing");
                    await Task.Delay(DelayMilliSec);
                    await _dialogService.CloseProgressDialogAsync();

                    return CarConfigUpgradeStatus.CarConfigSuccessfullyDownloaded;
                // This uploader result is still reported as CarConfigSuccessfullyDownloaded. Its
                // message is shown at 95% for half a second before the usual finishing step.
                case CarConfigUploadStatus.FailedDueToCouldNotGetConfigNameFromDevice:
                    _dialogService.Progress = 0.95;
                    _dialogService.LoaderMessage = TranslateKey("CouldNotGetConfigNameFromDevice");
                    await Task.Delay(DelayMilliSec);
                    _dialogService.Progress = 1;
                    _dialogService.LoaderMessage = TranslateKey("Finishing");
                    await Task.Delay(DelayMilliSec);
                    await _dialogService.CloseProgressDialogAsync();

                    return CarConfigUpgradeStatus.CarConfigSuccessfullyDownloaded;
                default:
                    _dialogService.Progress = 1;
                    _dialogService.LoaderMessage = TranslateKey("Finishing");
                    await Task.Delay(DelayMilliSec);

                    await _dialogService.CloseProgressDialogAsync();

                    return CarConfigUpgradeStatus.CarConfigDownloadFailure;
            } 
            #endregion
        }
        catch (Exception ex)
        {
            // This catch receives every ArgumentNullException thrown above as well as dialog and
            // backend failures. It shows no message box, only the loader text, before closing the
            // dialog.
            Crashes.TrackError(ex);

            _dialogService.Progress = 1;
            _dialogService.LoaderMessage = TranslateKey("FinishedWithErrors");
            await Task.Delay(DelayMilliSec);

            await _dialogService.CloseProgressDialogAsync();

            return CarConfigUpgradeStatus.Undefined;
        }
    }

    /// <summary>
    /// Both backend requests share one 10-second budget. Gen1 serial numbers use the first service
    /// with the serial number and car id. Other serial numbers first fetch car data by serial
    /// number from the V2 service, convert it, then request software data using the car's software
    /// file name, its motor id and the software file name returned with the car data.
    /// </summary>
    private async Task<ICarSoftwareData?> GetCarSoftwareDataFromBackendAsync(IRegisteredProduct registeredProduct)
    {
        using var cancellationTokenSource = new CancellationTokenSource();
        cancellationTokenSource.CancelAfter(10000);
        var cancellationToken = cancellationTokenSource.Token;
        if (_serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber) is ModuleGenerationVersion.Gen1)
        {
            var carSoftwareData = await _backendDataService.GetCarSoftwareDataAsync(registeredProduct.SerialNumber, registeredProduct.CarId, cancellationToken);
            return carSoftwareData;
        }

        var (carData, softwareFileName) = await _backendDataServiceV2.GetCarDataAsync(registeredProduct.SerialNumber, cancellationToken);
        
        var carConvert = new Tuple<ICarData, string>(
            carData.ToICarData(),
            softwareFileName);

        // If the budget ran out during the first V2 request without that request throwing, the
        // second request is skipped and null is returned.
        if (!cancellationToken.IsCancellationRequested)
        {
            var carSoftwareData = await _backendDataServiceV2.GetCarSoftwareDataAsync(carConvert.Item1.SoftwareFileName, carConvert.Item1.MotorIdTorlaNor, carConvert.Item2, cancellationToken);
            
            return carSoftwareData;
        }
        return null;
    }

    /// <summary>
    /// Attempts are numbered from 1, and each gets its own 3-second token. An exception and an
    /// empty or null name both count as a miss and are followed by a half-second pause. A
    /// noOfRetries of 0 or less returns null at once.
    /// </summary>
    private async Task<string?> GetConfigNameWithRetry(ICommonChipApi configurableTorlaNorModuleProxy, int noOfRetries = 3)
    {
        for (var i = 1; i <= noOfRetries; ++i)
        {
            _logger?.LogInformation($"executing {nameof(GetConfigNameWithRetry)} with iteration {i}...");

            using var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(3000);
            var deviceConfigName = await GetConfigNameAsync(configurableTorlaNorModuleProxy, cancellationTokenSource.Token);

            if(!string.IsNullOrEmpty(deviceConfigName))
            {
                _logger?.LogInformation($"deviceConfigName requested in iteration {i}...");
                return deviceConfigName;
            }
            await Task.Delay(DelayMilliSec);
        }
        return null;
    }

    /// <summary>
    /// Any exception, including cancellation from the caller's token, is logged and turned into an
    /// empty string, so the retry loop sees it as a miss instead of aborting.
    /// </summary>
    private async Task<string> GetConfigNameAsync(ICommonChipApi configurableTorlaNorModuleProxy, CancellationToken cancellationToken = default)
    {
        try
        {
            return await configurableTorlaNorModuleProxy.GetConfigNameAsync(cancellationToken);
        }
        catch(Exception ex)
        {
            _logger?.LogError(ex, "Exception in GetConfigNameAsync");
        }
        return string.Empty;
    }
}

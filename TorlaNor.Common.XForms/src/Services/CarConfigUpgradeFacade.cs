/*
 * Checks whether the configuration on the connected tuning device differs from the one the backend
 * holds for the active car profile, and uploads the backend's config after user confirmation.
 * CarConfigUpgradeAsync drives a progress dialog through fixed steps, fetches data through
 * GetCarSoftwareDataFromBackendAsync (V1 or V2 backend, chosen from the serial number), compares
 * config names read over Bluetooth and hands the content to ICarConfigUploader. Every missing
 * value is thrown as an exception and turned into a FinishedWithError status in one catch block.
 */
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Common.XForms.Localization;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Data;
using TorlaNor.Data.BackendClient.V2;
using System.Threading;

namespace TorlaNor.Common.XForms.Services
{
    public class CarConfigUpgradeFacade : ICarConfigUpgradeFacade
    {
        /// <summary>
        /// Keeps the final progress message visible for half a second before the dialog closes.
        /// </summary>
        private const int DelayMilliSec = 500;

        private readonly IBackendDataService _backendDataService;
        private readonly IBackendDataServiceV2 _backendDataServiceV2;
        private readonly ICarConfigUploader _carConfigUploader;
        private readonly IChipModuleManager _chipModuleManager;
        private readonly IConfigurationService _configurationService;
        private readonly IDialogService _dialogService;
        private readonly IProgressDialogService _progressDialogService;
        private readonly ICarProfilesRepository _carProfilesRepository;
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;

        public CarConfigUpgradeFacade(IChipModuleManager chipModuleManager,
            ICarProfilesRepository carProfilesRepository,
            IBackendDataService backendDataService,
            IBackendDataServiceV2 backendDataServiceV2,
            IConfigurationService configurationService,
            IDialogService dialogService,
            IProgressDialogService progressDialogService,
            ICarConfigUploader carConfigUploader,
            ISerialNumberValidatorService serialNumberValidatorService)
        {
            _chipModuleManager = chipModuleManager;
            _carProfilesRepository = carProfilesRepository;
            _backendDataService = backendDataService;
            _backendDataServiceV2 = backendDataServiceV2;
            _carConfigUploader = carConfigUploader;
            _configurationService = configurationService;
            _dialogService = dialogService;
            _progressDialogService = progressDialogService;
            _serialNumberValidatorService = serialNumberValidatorService;
        }

        /// <summary>
        /// The result is NoNeed when the names match, UserCanceled when the user declines,
        /// FinishedOk or FinishedWithFail from the upload result, and FinishedWithError for any
        /// exception.
        /// </summary>
        public async Task<CarConfigUpgradeStatus> CarConfigUpgradeAsync()
        {
            try
            {

                await _progressDialogService.Show(0, TranslateManager.TranslateKey("StartCheckingForNewUpdates"), "", false);

                _progressDialogService.Progress = 0.05;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("StartingCarConfigUpload");

                // Each null check below throws ArgumentNullException with the car id and serial
                // number in the message, so the error reported to App Center shows which step had
                // no data.
                ICarProfile defaultCarProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true);

                if (defaultCarProfile == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: Default Car Profile is null.");
                }

                if (defaultCarProfile.RegisteredTuningProduct == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice is null.");
                }

                if (defaultCarProfile.RegisteredTuningProduct.CarId == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice.CarId is null.");
                }

                if (defaultCarProfile.RegisteredTuningProduct.SerialNumber == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: DefaultTuningDevice.SerialNumber is null for CarId: {defaultCarProfile.RegisteredTuningProduct.CarId}.");
                }

                var tuningDeviceSerialNumber = defaultCarProfile.RegisteredTuningProduct.SerialNumber;
                var tuningDeviceCarId = defaultCarProfile.RegisteredTuningProduct.CarId;

                _progressDialogService.Progress = 0.2;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("GettingCarData");

                // A null result also covers the V2 path when the 10 second token was cancelled
                // between the two backend calls.
                ICarSoftwareData carConfigFileData = await GetCarSoftwareDataFromBackendAsync(defaultCarProfile.RegisteredTuningProduct);

                if (carConfigFileData == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData for CarId: {tuningDeviceCarId} and SerialNumber: {tuningDeviceSerialNumber} is null.");
                }

                _progressDialogService.Progress = 0.4;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("Connecting");

                if (_chipModuleManager.TuningBluetoothDevice == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: LiveConnection to device is null.");
                }

                // The device is asked for its current config name over the live Bluetooth
                // connection; this fails with an exception if the device is not reachable.
                var configName = await _chipModuleManager.TuningBluetoothDevice.GetConfigNameAsync();

                if (configName == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: ConfigNameOnDevice is null. Related info: CarId: {tuningDeviceCarId}, SerialNumber: {tuningDeviceSerialNumber}.");
                }

                if (carConfigFileData.Software == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software is null. Related info: CarId: {tuningDeviceCarId}, SerialNumber: {tuningDeviceSerialNumber}.");
                }

                if (carConfigFileData.Software.ConfigFileName == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software.ConfigFileName is null. Related info: CarId: {tuningDeviceCarId}, SerialNumber: {tuningDeviceSerialNumber}.");
                }

                var configFileName = carConfigFileData.Software.ConfigFileName;

                _progressDialogService.Progress = 0.5;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("CheckingConfigName");

                // Plain string equality, so a difference only in case or whitespace still counts
                // as an update.
                if (configName == configFileName)
                {
                    _progressDialogService.Progress = 1;
                    _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("NoUpdatesForYourCar");

                    await Task.Delay(DelayMilliSec);
                    await _progressDialogService.Close(interruptedByUser: false);

                    return CarConfigUpgradeStatus.NoNeed;
                }

                // The progress dialog is closed before the confirmation prompt so the two dialogs
                // are not shown together, and it is reopened at 65 percent after a yes.
                await _progressDialogService.Close(interruptedByUser: false);

                var confirmationFlag = await _dialogService.DisplayConfirmationMessage(
                    title: TranslateManager.TranslateKey("ConfigUploadTitle"),
                    message: TranslateManager.TranslateKey("ConfigUploadConfirmation"),
                    showInputBox: false);

                if (confirmationFlag == false)
                {
                    // Nothing has been uploaded at this point, and the progress dialog is already
                    // closed.
                    return CarConfigUpgradeStatus.UserCanceled;
                }

                await _progressDialogService.Show(0.65, TranslateManager.TranslateKey("ConfigUploadStartedWait"), "", false);

                // The content is checked only after confirmation, so a missing file shows up as
                // FinishedWithError after the user has agreed.
                var configFileContent = carConfigFileData.Software.ConfigFileContent;

                if (configFileContent == null)
                {
                    throw new ArgumentNullException($"{nameof(CarConfigUpgradeAsync)}: CarConfigFileData.Software.ConfigFile is null. Related info: CarId: {tuningDeviceCarId}, SerialNumber: {tuningDeviceSerialNumber}.");
                }

                _progressDialogService.Progress = 0.7;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("ConfigUploadStartedWait");

                // start config upload
                var uploadResult = await _carConfigUploader.UploadCarConfiguration(_chipModuleManager.TuningBluetoothDevice, configFileContent, configFileName);

                // Both branches show the same finishing message; only the returned status tells
                // success from failure.
                if (uploadResult)
                {
                    _progressDialogService.Progress = 1;
                    _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("Finishing");

                    await Task.Delay(DelayMilliSec);

                    await _progressDialogService.Close(interruptedByUser: false);

                    return CarConfigUpgradeStatus.FinishedOk;
                }
                else
                {
                    _progressDialogService.Progress = 1;
                    _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("Finishing");

                    await Task.Delay(DelayMilliSec);

                    await _progressDialogService.Close(interruptedByUser: false);

                    return CarConfigUpgradeStatus.FinishedWithFail;
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above, including the null checks, is reported to
                // App Center, and the dialog is run to 100 percent and closed.
                Crashes.TrackError(e);

                _progressDialogService.Progress = 1;
                _progressDialogService.LoaderMessage = TranslateManager.TranslateKey("FinishedWithErrors");

                await Task.Delay(DelayMilliSec);

                await _progressDialogService.Close(interruptedByUser: false);

                return CarConfigUpgradeStatus.FinishedWithError;
            }
        }

        private async Task<ICarSoftwareData> GetCarSoftwareDataFromBackendAsync(IRegisteredProduct registeredProduct)
        {
            // One 10 second timeout covers both V2 backend calls together, not each call on its
            // own.
            using (CancellationTokenSource cancellationTokenSource = new CancellationTokenSource())
            {
                cancellationTokenSource.CancelAfter(10000);
                var cancellationToken = cancellationTokenSource.Token;

                // The serial number decides the backend: V1 devices fetch software data by serial
                // number and car id, and every other generation uses the two-step V2 flow.
                var result = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);

                if (result == ModuleGenerationVersion.V1)
                {
                    return await _backendDataService.GetCarSoftwareDataAsync(registeredProduct.SerialNumber, registeredProduct.CarId, cancellationToken);
                }

                var (item1, configName) = await _backendDataServiceV2.GetCarDataAsync(registeredProduct.SerialNumber, cancellationToken);
                // The V2 car data is converted to ICarData, and its SoftwareFileName and
                // MotorIdTorlaNor are passed with the returned config name to the software data
                // request.
                var carData = new Tuple<ICarData, string>(item1.ToICarData(), configName);

                // When the timeout has already fired, the method returns null instead of starting
                // the second request.
                if (!cancellationToken.IsCancellationRequested)
                {
                    return await _backendDataServiceV2.GetCarSoftwareDataAsync(carData.Item1.SoftwareFileName, carData.Item1.MotorIdTorlaNor, carData.Item2, cancellationToken);
                }
            }

            return null;
        }
    }
}

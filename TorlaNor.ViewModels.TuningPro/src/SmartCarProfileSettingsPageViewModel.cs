/*
 * Extends the shared smart car profile settings page with a logo, the product name and the
 * selected device's serial number, plus a flag for combo tuning XLR products. LoadPageDataAsync
 * runs the base load, then derives these values from the selected car profile and the session.
 * ChangeDeviceType switches between the tuning serial and the XLR/Rx serial when the user picks
 * another device. GetCarDataFromBackendAsync fetches car data for the current SerialNumber from
 * the first or second generation backend service, chosen by the module generation in a validation
 * result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Common.Types;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.BackendClient.V2;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Abstractions.Utils;


#nullable disable
namespace TorlaNor.ViewModels.TuningPro
{
    public partial class SmartCarProfileSettingsPageViewModel : ViewModels.SmartCarProfileSettingsPageViewModel, Common.Maui.Navigation.INavigationAware
    {
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;
        private readonly IBackendDataServiceV2 _backendDataServiceV2;
        private readonly ILogger _logger;
        private readonly IBackendDataService _backendDataService;

        [ObservableProperty]
        string _logoImageIdentifier;
        [ObservableProperty]
        string _productName;
        [ObservableProperty]
        string _serialNumber;
        [ObservableProperty]
        string _serialNumberRx;
        [ObservableProperty]
        string _serialNumberXlr;
        [ObservableProperty]
        bool _isComboTuningXlr;
        [ObservableProperty]
        string _deviceType;

        public SmartCarProfileSettingsPageViewModel(
            ICarProfilesRepository carProfilesRepository,
            ISerialNumberValidatorService serialNumberValidatorService,
            IChipModuleManager chipModuleManager,
            IBackendDataService backendDataService,
            IBackendDataServiceV2 backendDataServiceV2,
            ITorlaNorManualUrlService torlaNorManualUrlService,
            ILogger logger,
            IServiceProvider serviceProvider)
            : base(carProfilesRepository, serialNumberValidatorService, chipModuleManager, backendDataServiceV2, torlaNorManualUrlService, logger, serviceProvider)
        {
            _serialNumberValidatorService = serialNumberValidatorService;
            _backendDataService = backendDataService;
            _backendDataServiceV2 = backendDataServiceV2;
            _logger = logger;
        }
        protected override async Task LoadPageDataAsync()
        {
            try
            {
                // Awaited first so the fields below are derived only after the base load has
                // finished.
                await base.LoadPageDataAsync();

                // In demo mode no logo is shown; otherwise the false flag asks the helper for the
                // title image variant.
                LogoImageIdentifier = UserSession.IsInDemoMode ? null : ViewModelUtils.TryGettingTitleImageIdentifier(UserSession, SelectedCarProfile, false);
                // Null-conditional: with no distributor info for the profile, ProductName becomes
                // null instead of throwing.
                ProductName = ViewModelUtils.GetDistributorInfoDataByCarProfile(SelectedCarProfile, _logger)?.ModuleName;
                // A registered tuning module takes precedence over Rx or XLR; if the profile is
                // null or has none of them, SerialNumber keeps whatever value it already had.
                if (SelectedCarProfile != null && SelectedCarProfile.IsTuningRegistered())
                    SerialNumber = SerialNumberTuning;
                else if (SelectedCarProfile != null && (SelectedCarProfile.IsRxRegistered() || SelectedCarProfile.IsXlrRegistered()))
                    SerialNumber = SerialNumberXlrRx;
                // The backend combo check runs only for a non-empty serial; otherwise the flag is
                // false without a call. Any exception here or above is only logged.
                IsComboTuningXlr = SerialNumber!= null && !string.IsNullOrEmpty(SerialNumber) && await ViewModelUtils.IsComboTuningXlrAsync(_serialNumberValidatorService, _backendDataService, _backendDataServiceV2, SerialNumber, _logger);
            }
            catch (Exception error)
            {
                _logger?.LogError(error, "Error reporting");
            }
        }
        /// <summary>
        /// Only the module generation is read from the validation result; the serial sent to the
        /// backend is the SerialNumber property. First generation yields an empty second item.
        /// Second generation yields the converted car data with the V2 second value. Any other
        /// generation returns null, which callers must handle.
        /// </summary>
        protected async Task<Tuple<ICarData, string>> GetCarDataFromBackendAsync(ISerialNumberValidatorResult serialNumberValidationResult)
        {
            switch (serialNumberValidationResult.ModuleGeneration)
            {
                case ModuleGenerationVersion.FirstGeneration:
                    return new Tuple<ICarData, string>(await _backendDataService.GetCarDataAsync(SerialNumber), "");

                case ModuleGenerationVersion.SecondGeneration:
                    var data = await _backendDataServiceV2.GetCarDataAsync(SerialNumber);
                    return new Tuple<ICarData, string>(data.Item1.ToICarData(), data.Item2);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Rx collapses into the XLR mode and ComboTuningRx into the tuning mode, each with its
        /// stored serial and a lower-case DeviceType tag. The guard only compares with the current
        /// type, so selecting Rx while CurrentModuleType is Xlr still reassigns Xlr and resets
        /// SerialNumber to SerialNumberXlrRx. Any other CarProfileType changes nothing.
        /// </summary>
        protected override void ChangeDeviceType(CarProfileType selectedDevice)
        {
            if (CurrentModuleType != selectedDevice)
            {
                switch (selectedDevice)
                {
                    case CarProfileType.Xlr:
                    case CarProfileType.Rx:
                        CurrentModuleType = CarProfileType.Xlr;
                        SerialNumber = SerialNumberXlrRx;
                        DeviceType = "xlr";
                        break;
                    case CarProfileType.Tuning:
                    case CarProfileType.ComboTuningRx:
                        CurrentModuleType = CarProfileType.Tuning;
                        SerialNumber = SerialNumberTuning;
                        DeviceType = "tuning";
                        break;
                }
            }
        }
    }
}

/*
 * Extends the shared fine-tune page model with three values that are bound each time the user
 * navigates to the page. Two are identifiers, one for a title image and one for a reseller, both
 * taken from the session and the active car profile. The third is a flag for whether the first
 * registered product's serial is a combo tuning XLR. OnNavigatedTo runs the base handler and then
 * the three binding steps in a fixed order. Each step reads the active profile again and logs its
 * own failure, so the later steps still run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Session;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.ViewModels.TuningPro
{
#nullable enable
    public partial class FineTunePageViewModel : ViewModels.FineTunePageViewModel, Common.Maui.Navigation.INavigationAware
    {
        /// <summary>
        /// Kept here as well as passed to the base constructor, so the binding steps below can log
        /// their own failures.
        /// </summary>
        private readonly ILogger _logger;
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;
        private readonly IBackendDataService _backendDataService;
        private readonly IBackendDataServiceV2 _backendDataServiceV2;

        /// <summary>
        /// The toolkit generates a public TitleImageIdentifier property from this field that raises
        /// change notifications for the bound view.
        /// </summary>
        [ObservableProperty]
        string _titleImageIdentifier;
        [ObservableProperty]
        string _resellerIdentifier;
        [ObservableProperty]
        bool _isComboTuningXlr;

        public FineTunePageViewModel(
            ICarProfilesRepository carProfilesRepository,
            IChipModuleManager chipModuleManager,
            IDemoChipModuleManager demoChipModuleManager,
            ISerialNumberValidatorService serialNumberValidatorService,
            IBackendDataService backendDataService,
            IBackendDataServiceV2 backendDataServiceV2,
            ILogger logger,
            IServiceProvider serviceProvider)
            : base(carProfilesRepository, chipModuleManager, demoChipModuleManager, logger, serviceProvider)
        {
            _serialNumberValidatorService = serialNumberValidatorService;
            _backendDataService = backendDataService;
            _backendDataServiceV2 = backendDataServiceV2;
            _logger = logger;
        }

        async Task TryBindingTitleImageIdentifier()
        {
            try
            { // Binding Title-Image var
                // ich brauche das SN Tuning des aktiven Autos
                IUserSession session = UserSession;
                ICarProfile? carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
                // The false flag selects the title image variant of the helper; the reseller step
                // below calls the same helper with true.
                TitleImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(session, carProfile, false);
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Failing executing TryBindingTitleImageIdentifier...");
            }
        }
        async Task TryBindingResellerIdentifier()
        {
            try
            {
                IUserSession session = UserSession;
                ICarProfile? carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
                // Same helper and inputs as the title image, differing only in the third argument,
                // so both identifiers follow one lookup rule.
                ResellerIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(session, carProfile, true);
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Failing executing TryBindingResellerIdentifier...");
            }
        }
        async Task TryBindingTabButtons()
        {
            try
            {
                ICarProfile? carProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);
                // Only the first registered product's serial is considered. With no active profile
                // or no product list the dereference throws, the catch logs it, and
                // IsComboTuningXlr keeps its previous value.
                string? serial = carProfile.RegisteredProducts.Select(x => x.SerialNumber).FirstOrDefault();
                // The remote combo check runs only for a non-empty serial; an empty serial sets
                // the flag to false without any backend call.
                IsComboTuningXlr = serial !=  null && !string.IsNullOrEmpty(serial) && await ViewModelUtils.IsComboTuningXlrAsync(_serialNumberValidatorService, _backendDataService, _backendDataServiceV2, serial, _logger);
            }
            catch (Exception error)
            {
                _logger?.LogError(error, "Error reporting");
            }
        }
        /// <summary>
        /// async void because the navigation interface returns void. The three awaits run one after
        /// another and never overlap. The page model is registered as a singleton, so this
        /// rebinding on each visit is what updates the values when the active car changes.
        /// </summary>
        public async void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
        { // Binding Title-Image var
            base.OnNavigatedTo(parameters);
            await TryBindingTitleImageIdentifier();
            await TryBindingResellerIdentifier();
            await TryBindingTabButtons();
        }
    }
#nullable disable
}

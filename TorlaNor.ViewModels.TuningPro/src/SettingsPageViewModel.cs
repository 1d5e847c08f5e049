/*
 * Tuning-app settings page view model that adds a bindable title image identifier. InitializeAsync
 * reads the active car profile and derives the identifier through ViewModelUtils. The constructor
 * passes null as the fourth base argument and forwards the remaining dependencies unchanged.
 */
using System.Threading.Tasks;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.TuningPro
{
    public class SettingsPageViewModel : ViewModels.SettingsPageViewModel, ITitleImageViewModel, IInitializeAsync
    {
        private readonly ICarProfilesRepository _carProfilesRepository;

        public SettingsPageViewModel(
            ICarProfilesRepository carProfilesRepository,
            ITorlaNorSettingsFacade torlaNorSettingsFacade,
            ICarConfigUpgradeFacade carConfigUpgradeFacade,
            IChipModuleManager chipModuleManager,
            IDemoChipModuleManager demoChipModuleManager,
            IServiceProvider serviceProvider) :
            base(carProfilesRepository,
            torlaNorSettingsFacade,
            carConfigUpgradeFacade,
            null,
            chipModuleManager,
            demoChipModuleManager,
            serviceProvider)
        {
            _carProfilesRepository = carProfilesRepository;
        }

        private string _titleImageIdentifier;

        public string TitleImageIdentifier
        {
            get => _titleImageIdentifier;
            set => SetProperty(ref _titleImageIdentifier, value);
        }

        public async Task InitializeAsync(IDictionary<string, object> parameters)
        {
            await TryBindingTitleImageIdentifier();
        }

        /// <summary>
        /// Takes the session first, then awaits the active profile, and gives both to
        /// ViewModelUtils.
        /// </summary>
        private async Task TryBindingTitleImageIdentifier()
        {
            // Any exception is swallowed, so TitleImageIdentifier keeps its previous value, which
            // is null on the first call.
            try
            {
                var userSession = UserSession;
                var carProfile = await CarProfilesRepository.GetActiveCarProfileAsync();

                TitleImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(userSession, carProfile);
            }
            catch
            {
                // empty
            }
        }
    }
}

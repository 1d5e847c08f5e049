/*
 * Extends the shared support page with a title image, the distributor's contact details for the
 * active car profile and the displayed app version. InitializeAsync only binds the title image,
 * while the BindData override fills the contact fields and the version string. Both read the
 * active profile themselves and log any failure instead of throwing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.System;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;


#nullable disable
namespace TorlaNor.ViewModels.TuningPro
{
    public partial class SupportPageViewModel : ViewModels.SupportPageViewModel, ITitleImageViewModel, TorlaNor.Common.Maui.Navigation.INavigationAware
    {
        private readonly IAppInfoService _appInfo;
        private readonly ICarProfilesRepository _carProfilesRepository;
        private readonly IConfigurationService _configurationService;
        private readonly ILogger _logger;
        [ObservableProperty]
        string _titleImageIdentifier;

        public SupportPageViewModel(
            IAppInfoService appInfoService,
            IConfigurationService configurationService,
            ICarProfilesRepository carProfilesRepository,
            ILogger logger,
            IServiceProvider serviceProvider)
            : base(appInfoService, configurationService, serviceProvider)
        {
            _appInfo = appInfoService;
            _configurationService = configurationService;
            _carProfilesRepository = carProfilesRepository;
            _logger = logger;
        }

        /// <summary>
        /// The parameters are ignored; the title image is looked up again each time this runs.
        /// </summary>
        public async Task InitializeAsync(IDictionary<string, object> parameters)
        { // Binding Title-Image var
            await TryBindingTitleImageIdentifier();
        }

        async Task TryBindingTitleImageIdentifier()
        {
            try
            { // Binding Title-Image var
                // ich brauche das SN Tuning des aktiven Autos
                IUserSession session = UserSession;
                ICarProfile carProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true);
                // The false flag selects the title image variant, as on the fine-tune page.
                TitleImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(session, carProfile, false);
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Failing executing TryBindingTitleImageIdentifier...");
            }
        }

        /// <summary>
        /// async void override, so callers cannot await it and the fields are set later, once the
        /// profile lookup completes.
        /// </summary>
        public override async void BindData()
        {
            try
            {
                ICarProfile carProfile = await _carProfilesRepository.GetActiveCarProfileAsync(true);
                IDistributorInfoData infoData = ViewModelUtils.GetDistributorInfoDataByCarProfile(carProfile, _logger);
                // Without distributor info all contact fields keep their previous values, but the
                // version line below is still set.
                if (infoData != null)
                {
                    Distributor = infoData.Company;
                    Phone = infoData.Phone;
                    Mail = infoData.Email;
                    Address = infoData.Address;
                    City = infoData.City;
                    Country = infoData.Country;
                    Url = infoData.Website;
                }
                // The build is appended in parentheses after AppVersion only when
                // DisplayFullVersion is set; otherwise only AppVersion is shown.
                VersionNumber = _appInfo.AppVersion + (_configurationService.DisplayFullVersion ? $" ({_appInfo.AppBuild})" : "");
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Failing executing BindData...");
            }
        }
    }
}

/*
 * Prism module that fills the container for the TuningPro app and then sets up localization.
 * RegisterTypes registers the style manager, serial number validator, device discovery name
 * resolver, OBD error storage and manual URL service, and then prepares local storage. Storage
 * setup upgrades the database file first and then registers the settings facade and the car
 * profile storage, both built on that file's path. OnInitialized resolves the localization service
 * and points it at the localization assembly. The file, session, event and localization services
 * passed to the constructor are kept only to build these storage objects.
 */
using System.Collections.Generic;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Session;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.XForms.LocalStorage;
using TorlaNor.Models;
using TorlaNor.TuningPro.Data.LocalStorage;
using TorlaNor.TuningPro.Services;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Utils;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using Xamarin.Forms.Internals;

namespace TorlaNor.TuningPro
{
    /// <summary>
    /// TuningPro Module.
    /// </summary>
    public class TuningProModule : IModule
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileService _fileService;
        private readonly ILocalizationService _localizationService;
        private readonly IUserSession _userSession;

        /// <summary>
        /// Initializes a new instance of the <see cref="TuningProModule"/> class.
        /// </summary>
        /// <param name="fileService">Platform specific implementations of <see cref="IFileService"/>.</param>
        /// <param name="localizationService">Platform specific implementations of <see cref="ILocalizationService"/>.</param>
        public TuningProModule(IFileService fileService, IUserSession userSession, IEventAggregator eventAggregator, ILocalizationService localizationService)
        {
            _fileService = fileService;
            _userSession = userSession;
            _eventAggregator = eventAggregator;
            _localizationService = localizationService;
        }

        /// <inheritdoc />
        public void OnInitialized(IContainerProvider containerProvider)
        {
            InitializeLocalization(containerProvider);
        }

        /// <inheritdoc />
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The style manager gets a single resource dictionary, stored under the key "default".
            containerRegistry.RegisterInstance<IStyleManager>(new StyleManager(new Dictionary<string, IResourceDictionary> { { "default", new Style.Style() } }));

            containerRegistry.RegisterSingleton<ISerialNumberValidatorService, SerialNumberValidatorService>();

            // Only "tuning pro" is given as a tuning discovery name; the other name list is set to
            // an empty list rather than left null.
            containerRegistry.RegisterInstance<IDeviceDiscoveryNameResolver>(new DeviceDiscoveryNameResolver { TuningDiscoveryNames = new List<string> { "tuning pro" }, XlrDiscoveryNames = new List<string>() });

            containerRegistry.RegisterSingleton<IObdErrorStorage, ObdErrorStorage>();

            containerRegistry.RegisterSingleton<ITorlaNorManualUrlService, TorlaNorManualUrlService>();

            InitializeStorageService(containerRegistry);
        }

        private void InitializeStorageService(IContainerRegistry containerRegistry)
        {
            var settingsStoragePath = _fileService.GetLocalDatabaseFilePath(Constants.DatabaseName);

            // The upgrade runs before either storage object is created, so both open the database
            // file after any upgrade attempt has finished.
            var storageUpgradeService = new DatabaseUpgradeService(_fileService, Constants.DatabaseName);
            storageUpgradeService.TryUpgrading();

            // The settings facade and the car profile storage share the same database file path,
            // taken from Constants.DatabaseName.
            containerRegistry.RegisterInstance<ITorlaNorSettingsFacade>(new TorlaNorSettingsFacade(settingsStoragePath, _localizationService));
            containerRegistry.RegisterInstance<ICarProfilesRepository>(new TuningProCarProfilesStorage(settingsStoragePath, _userSession, _eventAggregator));
        }

        private void InitializeLocalization(IContainerProvider containerProvider)
        {
            // This line explicitly loads the localization assembly within the XAML based appcode.
            containerProvider.Resolve<ILocalizationService>().LocalizationAssembly = Constants.LocalizationAssemblyName;

            // The value is discarded; reading this resource property only touches the AppResources
            // class after the localization assembly has been set.
            _ = AppResources.AddProductButton;
        }
    }
}

/*
 * A Prism module that fills the dependency container for this app and then configures it at
 * startup. Prism calls RegisterTypes before OnInitialized. RegisterTypes registers styles,
 * device-name lists, Bluetooth and OBD services, and then storage. Storage setup gets the database
 * path from the file service, tries an upgrade, and only then builds the settings and car-profile
 * objects on that path. OnInitialized runs once every registration exists: it touches the
 * localization resources and sets the XLR flag on the configuration service.
 */
using System.Collections.Generic;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.XForms.LocalStorage;
using TorlaNor.Localization.LocalizationResources;
using TorlaNor.Models;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using TorlaNor.Plus.Services;
using TorlaNor.Plus.Style;
using Xamarin.Forms.Internals;

namespace TorlaNor.Plus
{
    public class TorlaNorPlusModule : IModule
    {
        /// <summary>
        /// These services come in through the constructor so that InitializeStorageService can pass
        /// them to the storage objects it builds while registration is still under way.
        /// </summary>
        private readonly IFileService _fileService;
        private readonly IUserSession _userSession;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationService _localizationService;

        public TorlaNorPlusModule(
            IFileService fileService, 
            IUserSession userSession, 
            IEventAggregator eventAggregator, 
            ILocalizationService localizationService)
        {
            _fileService = fileService;
            _userSession = userSession;
            _eventAggregator = eventAggregator;
            _localizationService = localizationService;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            InitializeLocalization();

            // This resolves from the finished container, so any later reader of
            // IConfigurationService sees CanHaveXlr as true.
            containerProvider.Resolve<IConfigurationService>().CanHaveXlr = true;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The style manager is built now and shared by every resolve, mapping the names
            // "default" and "rxstyle" to their two resource dictionaries.
            containerRegistry.RegisterInstance<IStyleManager>(
                new StyleManager(
                    new Dictionary<string, IResourceDictionary>
                    {
                        { "default", new Style.Style() },
                        { "rxstyle", new RxStyle() }
                    }
                )
            );

            // Each singleton is created by the container once, on first resolve, and then reused.
            containerRegistry.RegisterSingleton<ITorlaNorManualUrlService, TorlaNorManualUrlService>();
            containerRegistry.RegisterSingleton<ISerialNumberValidatorService, SerialNumberValidatorService>();

            // Device names are kept in two separate lists, tuning and XLR, inside one shared
            // resolver instance.
            containerRegistry.RegisterInstance<IDeviceDiscoveryNameResolver>(new DeviceDiscoveryNameResolver
            {
                TuningDiscoveryNames = new List<string>
                {
                    "rc gts",
                    "rc black",
                    "rc rs"
                },
                XlrDiscoveryNames =
                    new List<string>
                    {
                        "rc xlr",
                        "rc rx"
                    }
            });
            
            containerRegistry.RegisterSingleton<ICaristaBluetoothManager, CaristaBluetoothManager>();
            containerRegistry.RegisterSingleton<IUartManager, UartBluetoothManager>();

            containerRegistry.RegisterSingleton<IObdErrorStorage, ObdErrorStorage>();
            containerRegistry.RegisterSingleton<IOpenCaristaAppService, OpenCaristaAppService>();
            
            // Storage setup runs last in registration, so the upgrade attempt and the storage
            // instances already exist before OnInitialized.
            InitializeStorageService(containerRegistry);
        }

        private void InitializeStorageService(IContainerRegistry containerRegistry)
        {
            // The path is taken before the upgrade so both storage objects below use the same
            // file.
            var databasePath = _fileService.GetLocalDatabaseFilePath(Constants.DatabaseName);
            
            var databaseUpdateService = new DatabaseUpgradeService(_fileService, Constants.DatabaseName);
            // The upgrade attempt returns before either storage object is constructed over that
            // path.
            databaseUpdateService.TryUpgrading();

            //Initialize connections to the database
            containerRegistry.RegisterInstance<ITorlaNorSettingsFacade>(new TorlaNorSettingsFacade(databasePath, _localizationService));
            containerRegistry.RegisterInstance<ICarProfilesRepository>(new CarProfilesStorage(databasePath, _userSession,
                _eventAggregator));
        }
        
        private void InitializeLocalization()
        {
            // The first access to a static member of AppResources triggers that type's
            // initialization; the value itself is discarded.
            var temp = AppResources.AddProductButton;
        }
    }
}

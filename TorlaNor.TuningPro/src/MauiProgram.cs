/*
 * Builds the MAUI application. One builder is chained through framework extensions, logging,
 * service, storage, view-model and view registrations, Android lifecycle hooks and font setup, and
 * then built. Most services are singletons. The network, both backend data services, warmup timer,
 * object storage and connecting-device persistence services are transient. The storage factories
 * all use one database file name and get its local path from IFileService. A static Bluetooth
 * pairing receiver is created when the activity is created, registered for pairing-request
 * broadcasts on resume and unregistered on pause.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using BarcodeScanning;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Compatibility.Hosting;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using TorlaNor.Bootstrapper;
using TorlaNor.Bootstrapper.Services;
using TorlaNor.Bootstrapper.Droid.Common.BroadcastReceivers;
using TorlaNor.Common;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Maui.Network;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Common.Security;
using TorlaNor.Common.Session;
using TorlaNor.Data.BackendClient;
using TorlaNor.Data.BackendClient.V2;
using TorlaNor.Data.FileStorage;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Configuration;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Abstractions.FileStorage;
using Mopups.Hosting;
using Mopups.Interfaces;
using Mopups.Services;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bluetooth.Managers;
using TorlaNor.Data.Maui.LocalStorage;
using TorlaNor.Models;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;
using TorlaNor.TuningPro.Services;
using TorlaNor.TuningPro.Style;
using NLog;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Location;
using TorlaNor.Abstractions.Maintenance;
using TorlaNor.Abstractions.Network;
using TorlaNor.Abstractions.System;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Security;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.Utils;
using NLog.Extensions.Logging;
using TorlaNor.Abstractions.ModuleManagement;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TorlaNor.TuningPro
{
    public static class MauiProgram
    {
        /// <summary>
        /// Shared by the three lifecycle handlers. It is set only in OnRcAppCreate, so resume and
        /// pause depend on create having run first. Each new activity creation replaces it.
        /// </summary>
        private static PairingReceiver _pairingReceiver;

        public static MauiApp CreateMauiApp()
        {
            MauiAppBuilder builder = MauiApp.CreateBuilder();

            // UseMauiApp<App> makes the container build App, so every constructor parameter of App
            // must be resolvable from the registrations below.
            builder
                .UseMauiApp<App>()
                .UseSharedBootstrapper()
                .UseMauiCommunityToolkit()
                .UseMauiCompatibility()
                .UseBarcodeScanning()
                .ConfigureMopups()
                .RegisterLoggerServices()
                .RegisterServices()
                .RegisterStorageServices()
                .RegisterViewModels()
                .RegisterViews()
                .ConfigureLifecycleEvents(events =>
                {
                    // The receiver listens for pairing requests only between resume and pause,
                    // that is, while the activity is in the foreground.
                    events.AddAndroid(android => android.OnCreate(OnRcAppCreate)
                        .OnResume(OnRcAppResume)
                        .OnPause(OnRcAppPause));
                })
                .ConfigureFonts(fonts =>
                {
                    // The second argument of each AddFont call is the alias that XAML uses as the
                    // FontFamily.
                    fonts.AddFont("OpenSans_Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("MaterialIcons_Regular.ttf", "MaterialIcons-Regular");
                    fonts.AddFont("Lato_Regular.ttf", "Lato-Regular");
                    fonts.AddFont("Lato_Thin.ttf", "Lato-Thin");
                    fonts.AddFont("Roboto_Regular.ttf", "Roboto-Regular");
                    fonts.AddFont("roboto.bold.ttf", "roboto.bold");
                }).ConfigureMauiHandlers(handlers =>
                {
                });

            Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("SetUpEntry", (handler, view) =>
            {
            });

            // Build creates the service provider, and registrations made after this point are not
            // used.
            return builder.Build();
        }

        private static void OnRcAppCreate(Activity activity, Android.OS.Bundle bundle)
        {
            // Resolves the IPinContainer singleton through the running application's handler
            // context. The current Application and its handler must already exist when the
            // activity is created.
            _pairingReceiver = new PairingReceiver(ServiceProviderServiceExtensions.GetService<IPinContainer>(Microsoft.Maui.Controls.Application.Current.Handler.MauiContext.Services));
        }

        private static void OnRcAppResume(Activity activity)
        {
            // Filters on ActionPairingRequest, so only Bluetooth pairing-request broadcasts reach
            // the receiver.
            activity.RegisterReceiver(_pairingReceiver, new IntentFilter(BluetoothDevice.ActionPairingRequest));
        }

        private static void OnRcAppPause(Activity activity)
        {
            // Unregisters the same instance that OnRcAppResume registered.
            activity.UnregisterReceiver(_pairingReceiver);
        }

        public static MauiAppBuilder RegisterServices(this MauiAppBuilder mauiAppBuilder)
        {
            mauiAppBuilder.Services.AddSingleton<INavigationService, MauiNavigationService>();
            // The StyleManager is created once, when it is registered. It holds two resource
            // dictionaries under the keys "default" and "rxstyle", and App applies "default".
            mauiAppBuilder.Services.AddSingleton<IStyleManager>(new StyleManager(new Dictionary<string, Microsoft.Maui.Controls.Internals.IResourceDictionary>
            {
                {"default", new Style.Style()},
                {"rxstyle", new RxStyle()}
            }));
            mauiAppBuilder.Services.AddSingleton<ITorlaNorManualUrlService, TorlaNorManualUrlService>();
            mauiAppBuilder.Services.AddSingleton<ISerialNumberValidatorService, SerialNumberValidatorService>();
            // Holds one tuning discovery name and an empty Xlr list.
            mauiAppBuilder.Services.AddSingleton<IDeviceDiscoveryNameResolver>(new DeviceDiscoveryNameResolver
            {
                TuningDiscoveryNames = new List<string>
                {
                    "tuning pro"
                },
                XlrDiscoveryNames = new List<string>()
            });

            mauiAppBuilder.Services.AddSingleton<ICaristaBluetoothManager, CaristaBluetoothManager>();
            mauiAppBuilder.Services.AddSingleton<IUartManager, UartBluetoothManager>();
            mauiAppBuilder.Services.AddSingleton<IObdErrorStorage, ObdErrorStorage>();
            mauiAppBuilder.Services.AddSingleton<IOpenCaristaAppService, OpenCaristaAppService>();
            mauiAppBuilder.Services.AddSingleton<ISystemBluetoothService, SystemBluetoothService>();
            // The factory runs on first resolve and takes the ILogger registered by
            // RegisterLoggerServices, together with the localization resource base name.
            mauiAppBuilder.Services.AddSingleton(x =>
            {
                var logger = x.GetRequiredService<ILogger>();
                return new LocalizationService("TorlaNor.Localization.TuningPro", logger) as ILocalizationService;
            });
            mauiAppBuilder.Services.AddSingleton<IFileService, FileService>();
            mauiAppBuilder.Services.AddSingleton<IBackendSecurityService, BackendSecurityService>();
            mauiAppBuilder.Services.AddSingleton<ILocationService, LocationService>();
            mauiAppBuilder.Services.AddSingleton<IAppHandler, OpenAppHandler>();
            mauiAppBuilder.Services.AddSingleton<IThemeAdapterService, ThemeAdapterService>();
            mauiAppBuilder.Services.AddSingleton<IImageCheckerService, ImageCheckerService>();
            mauiAppBuilder.Services.AddSingleton<IPermissionService, PermissionService>();
            // Registers the existing shared MopupService instance instead of creating a new one.
            mauiAppBuilder.Services.AddSingleton<IPopupNavigation>(MopupService.Instance);
            // The container builds its own WeakReferenceMessenger through its constructor.
            // Messages sent through the injected IMessenger therefore reach only recipients
            // registered on that instance, not on WeakReferenceMessenger.Default.
            mauiAppBuilder.Services.AddSingleton<IMessenger, WeakReferenceMessenger>();
            // Transient: each resolution creates a new NetworkService.
            mauiAppBuilder.Services.AddTransient<INetworkService, NetworkService>();
            // Created once at registration with the app identifier. App reads the AppCenter keys
            // from it.
            mauiAppBuilder.Services.AddSingleton<IConfigurationService>(new ConfigurationService("TorlaNor.TuningPro"));
            mauiAppBuilder.Services.AddTransient<IBackendDataService, BackendDataService>();
            mauiAppBuilder.Services.AddTransient<IBackendDataServiceV2, BackendDataServiceV2>();
            mauiAppBuilder.Services.AddSingleton<IKeyManager, KeyManager>();
            mauiAppBuilder.Services.AddSingleton<ITorlaNorAes, TorlaNorAes>();
            mauiAppBuilder.Services.AddSingleton<ITorlaNorEncryptionEngine, TorlaNorEncryptionEngine>();
            mauiAppBuilder.Services.AddSingleton<IConfigFileCryptoManager, ConfigFileCryptoManager>();
            mauiAppBuilder.Services.AddSingleton<IUserSession, UserSession>();
            mauiAppBuilder.Services.AddSingleton<IFlashlightService, FlashlightService>();
            mauiAppBuilder.Services.AddSingleton<ICarConfigUploader, CarConfigUploader>();
            // The demo and regular chip module managers are separate singletons under different
            // interfaces.
            mauiAppBuilder.Services.AddSingleton<IDemoChipModuleManager, DemoTorlaNorChipModuleManager>();
            mauiAppBuilder.Services.AddSingleton<IChipModuleManager, TorlaNorChipModuleManager>();
            mauiAppBuilder.Services.AddTransient<IWarmupTimerService, WarmupTimerService>();
            mauiAppBuilder.Services.AddSingleton<ICarConfigUpgradeFacade, CarConfigUpgradeFacade>();
            mauiAppBuilder.Services.AddTransient<IObjectStorageService, ObjectStorageService>();
            mauiAppBuilder.Services.AddTransient<IConnectingDevicePersistanceService, ConnectingDevicePersistanceService>();
            // Singleton, so the pairing receiver and every other consumer share one PIN container.
            mauiAppBuilder.Services.AddSingleton<IPinContainer, PinContainer>();
            mauiAppBuilder.Services.AddSingleton<IBluetoothCheckService, BluetoothCheckService>();
            mauiAppBuilder.Services.AddSingleton<IAppInfoService, AppInfoService>();
            mauiAppBuilder.Services.AddSingleton<IPeripheralsStatusMonitorService, TorlaNor.Bootstrapper.Services.PeripheralsStatusMonitorService>();
            mauiAppBuilder.Services.AddSingleton<IBluetoothAddressResolveService, BluetoothAddressResolveService>();
            // The fully qualified names select the Abstractions.System interface and the
            // Bootstrapper implementation.
            mauiAppBuilder.Services.AddSingleton<TorlaNor.Abstractions.System.IImageCheckerService, TorlaNor.Bootstrapper.Services.ImageCheckerService>();

            return mauiAppBuilder;
        }

        /// <summary>
        /// The factories below run only on first resolve, and all four use the same file name
        /// "TuningProDb.db3".
        /// </summary>
        public static MauiAppBuilder RegisterStorageServices(this MauiAppBuilder mauiAppBuilder)
        {
            mauiAppBuilder.Services.AddSingleton(x =>
            {
                var logger = x.GetRequiredService<ILogger>();
                var fileService = x.GetRequiredService<IFileService>();
                // The migration service receives the bare file name and the file service, not a
                // resolved path.
                return new DatabaseMigrationService("TuningProDb.db3", fileService, logger) as IDatabaseMigrationService;
            });

            // Like the migration service, the upgrade service gets the file name and the file
            // service and not a path.
            mauiAppBuilder.Services.AddSingleton(x =>
                new TorlaNor.Bootstrapper.Services.DatabaseUpgradeService(
                    x.GetRequiredService<IFileService>(),
                    "TuningProDb.db3") as IDatabaseUpgradeService
            );

            mauiAppBuilder.Services.AddSingleton(x =>
            {
                var localizationService = x.GetRequiredService<ILocalizationService>();
                // The settings facade and the car profile storage both receive a full path
                // resolved through IFileService.
                var databaseFilePath = x.GetRequiredService<IFileService>()
                    .GetLocalDatabaseFilePath("TuningProDb.db3");
                return new TorlaNorSettingsFacade(databaseFilePath, localizationService) as ITorlaNorSettingsFacade;
            });
            mauiAppBuilder.Services.AddSingleton(x =>
            {
                var userSession = x.GetRequiredService<IUserSession>();
                var messenger = x.GetRequiredService<IMessenger>();
                var logger = x.GetRequiredService<ILogger>();
                var databaseFilePath = x.GetRequiredService<IFileService>()
                    .GetLocalDatabaseFilePath("TuningProDb.db3");
                // The profile storage also gets the user session and the shared messenger, which
                // it uses alongside the database file.
                return new CarProfilesStorage(databaseFilePath, userSession, messenger, logger) as ICarProfilesRepository;
            });

            return mauiAppBuilder;
        }

        public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder mauiAppBuilder)
        {
            // Delegates the registrations to the view-model module and returns its builder, so the
            // chain continues.
            return TorlaNor.ViewModels.TuningPro.ModuleRegistration.RegisterTypes(mauiAppBuilder);
        }

        public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
        {
            // Delegates the registrations to the views module and returns its builder for the
            // chain.
            return TorlaNor.Views.TuningPro.ModuleRegistration.RegisterViews(mauiAppBuilder);
        }

        public static MauiAppBuilder RegisterLoggerServices(this MauiAppBuilder mauiAppBuilder)
        {
            // Loads the embedded "NLog.config" resource from App's assembly before the logger
            // factory is created, so the logger picks up that configuration.
            LogManager.Setup().LoadConfigurationFromAssemblyResource(typeof(App).GetTypeInfo().Assembly, "NLog.config");
            // Creates a single logger under the category "TuningPro".
            ILogger logger = new NLogLoggerFactory().CreateLogger("TuningPro");
            // Registers this one instance as the Microsoft ILogger that App and the factories
            // above receive.
            mauiAppBuilder.Services.AddSingleton(logger);

            return mauiAppBuilder;
        }
    }
}

/*
 * Builds a MAUI application for view-model tests, with a shell of blank pages under fixed root
 * routes, and then a dependency-injection container with the app's services and TuningPro's view
 * models. Tests resolve view models through Get and read where navigation led through Location.
 * The session, file, localization, car-profile and settings services all come from one
 * StorageFolder, which Dispose releases. Until polls a probe every 20 ms, and Message uses it to
 * wait for the general dialog on top of the popup stack. The constructor overwrites the
 * process-wide Application.Current.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Mopups.Interfaces;
using Mopups.Services;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.Location;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.Network;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Security;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.System;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bluetooth.Managers;
using TorlaNor.Bootstrapper.Services;
using TorlaNor.Common;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Common.Maui.Network;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Common.Security;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Abstractions.FileStorage;
using TorlaNor.Data.BackendClient;
using TorlaNor.Data.BackendClient.V2;
using TorlaNor.Data.Configuration;
using TorlaNor.Data.FileStorage;
using TorlaNor.Models;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.Tests.Storage;
using TorlaNor.TuningPro.Services;
using TorlaNor.ViewModels;
using ModuleRegistration = TorlaNor.ViewModels.TuningPro.ModuleRegistration;

namespace TorlaNor.Tests.ViewModels;

/// <summary>
/// The services the view models get, registered as MauiProgram and the views module register them,
/// on the stand-ins, a temporary database and a shell holding the root routes; the view models come
/// from TuningPro's ModuleRegistration. The dialog pages are bare popups over the real dialog view
/// models (the pages themselves are views). Build it on the main loop.
/// </summary>
sealed class AppServices : IDisposable
{
    /// <summary>
    /// Runs once per process, before the first instance, so that this route can be pushed on top of
    /// the shell without being one of its root items.
    /// </summary>
    static AppServices() => Routing.RegisterRoute("ScanBarCodePage", typeof(ContentPage));

    /// <summary>
    /// Owns the temporary storage that every Folder-backed registration below shares.
    /// </summary>
    public StorageFolder Folder { get; } = new();
    public Shell Shell { get; } = new();
    /// <summary>
    /// Registered as IPopupNavigation, so popups opened by view models land on this stack, where
    /// Message reads them.
    /// </summary>
    public MopupService Popups { get; } = new();
    public IServiceProvider Services { get; }

    public AppServices()
    {
        // Each root route gets a blank ContentPage, so view models can navigate to these names
        // without any real views.
        foreach (var route in new[] { "LoadingPage", "EnterSerialPage", "DriveSettingsPage", "RxDriveSettingsPage", "CarProfilesSelectionPage", "AddFirstProductPage", "CarProfilesPage", "SupportPage", "SmartSettingsPage", "EngineCodesPage" })
            Shell.Items.Add(new ShellContent { Route = route, Content = new ContentPage() });
        var app = new Application();
        // Set before MainPage and before the window is created, so that code reading
        // Application.Current during setup finds this app.
        Application.Current = app;
        app.MainPage = Shell;
        ((IApplication)app).CreateWindow(null);

        // The builder gives ModuleRegistration the same API as the app, since it takes the builder
        // itself.
        var builder = MauiApp.CreateBuilder();
        var services = builder.Services;
        // Logging is discarded.
        services.AddSingleton<ILogger>(NullLogger.Instance);
        services.AddSingleton<IPopupNavigation>(Popups);
        services.AddSingleton<INavigationService, MauiNavigationService>();
        // The style manager gets a single empty dictionary under "default".
        services.AddSingleton<IStyleManager>(new StyleManager(new Dictionary<string, Microsoft.Maui.Controls.Internals.IResourceDictionary> { { "default", new ResourceDictionary() } }));
        // As a singleton, one messenger carries messages between all view models resolved here.
        services.AddSingleton<IMessenger, WeakReferenceMessenger>();
        services.AddSingleton<IUserSession>(Folder.UserSession);
        services.AddSingleton<IFileService>(Folder.FileService);
        services.AddSingleton<ILocalizationService>(Folder.Localization);
        services.AddSingleton<ICarProfilesRepository>(Folder.CarProfiles());
        services.AddSingleton<ITorlaNorSettingsFacade>(Folder.Settings());
        // Configuration is read from the test assembly.
        services.AddSingleton<IConfigurationService>(new ConfigurationService(typeof(AppServices).Assembly));
        services.AddSingleton<ISerialNumberValidatorService, SerialNumberValidatorService>();
        services.AddSingleton<ITorlaNorManualUrlService, TorlaNorManualUrlService>();
        // The resolver gets one tuning discovery name and no XLR names.
        services.AddSingleton<IDeviceDiscoveryNameResolver>(new DeviceDiscoveryNameResolver { TuningDiscoveryNames = ["tuning pro"], XlrDiscoveryNames = [] });
        services.AddSingleton<IChipModuleManager, TorlaNorChipModuleManager>();
        services.AddSingleton<IDemoChipModuleManager, DemoTorlaNorChipModuleManager>();
        services.AddSingleton<IObdErrorStorage, ObdErrorStorage>();
        services.AddSingleton<ISystemBluetoothService, SystemBluetoothService>();
        services.AddSingleton<IPermissionService, PermissionService>();
        services.AddSingleton<IThemeAdapterService, ThemeAdapterService>();
        services.AddSingleton<ILocationService, LocationService>();
        services.AddSingleton<IBackendSecurityService, BackendSecurityService>();
        services.AddSingleton<IBluetoothAddressResolveService, BluetoothAddressResolveService>();
        services.AddSingleton<IBluetoothCheckService, BluetoothCheckService>();
        services.AddSingleton<IFlashlightService, FlashlightService>();
        services.AddSingleton<IPinContainer, PinContainer>();
        // Transient services give each consumer its own instance, while singletons are shared by
        // every view model in this container.
        services.AddTransient<INetworkService, NetworkService>();
        services.AddTransient<IBackendDataService, BackendDataService>();
        services.AddTransient<IBackendDataServiceV2, BackendDataServiceV2>();
        services.AddSingleton<IKeyManager, KeyManager>();
        services.AddSingleton<ITorlaNorAes, TorlaNorAes>();
        services.AddSingleton<ITorlaNorEncryptionEngine, TorlaNorEncryptionEngine>();
        services.AddSingleton<IConfigFileCryptoManager, ConfigFileCryptoManager>();
        services.AddSingleton<ICarConfigUploader, CarConfigUploader>();
        services.AddSingleton<ICarConfigUpgradeFacade, CarConfigUpgradeFacade>();
        services.AddTransient<IObjectStorageService, ObjectStorageService>();
        services.AddTransient<IConnectingDevicePersistanceService, ConnectingDevicePersistanceService>();
        services.AddSingleton<IPeripheralsStatusMonitorService, PeripheralsStatusMonitorService>();
        services.AddTransient<IWarmupTimerService, WarmupTimerService>();
        // The dialog views and view models are singletons, so within one AppServices the same
        // popup page is handed out each time.
        services.AddSingleton<IGeneralPopupDialogViewModel, GeneralPopupDialogViewModel>();
        services.AddSingleton<IMessagePageViewModel, MessagePageViewModel>();
        services.AddSingleton<IGeneralPopupDialogView, GeneralPage>();
        services.AddSingleton<IMessagePageView, MessagePage>();
        services.AddSingleton<IProgressDialogView, ProgressPage>();
        services.AddSingleton<IDialogService, DialogService>();
        // Registered last; if it adds a service type already listed above, GetRequiredService
        // returns its entry, because the last registration wins.
        ModuleRegistration.RegisterTypes(builder);
        Services = builder.Build().Services;
    }

    /// <summary>
    /// Throws InvalidOperationException when T is not registered.
    /// </summary>
    public T Get<T>() => Services.GetRequiredService<T>();

    public string Location => Shell.CurrentState.Location.ToString();

    /// <summary>Waits on the main loop until probe gives a value.</summary>
    public static async Task<T> Until<T>(Func<T> probe)
    {
        // The first probe runs at once, and up to 750 probes 20 ms apart give about 15 s. Null, 0
        // and false count as no value, so a bool probe waits for true.
        for (var i = 0; i < 750; i++, await Task.Delay(20))
            if (probe() is { } value && !Equals(value, default(T)))
                return value;
        throw new TimeoutException();
    }

    /// <summary>The message dialog on top, once one is shown.</summary>
    public Task<IGeneralPopupDialogViewModel> Message() =>
        Until(() => Popups.PopupStack.LastOrDefault() is GeneralPage page ? page.ViewModel : null);

    /// <summary>
    /// Only the storage is released, while Application.Current, the shell and the popup stack stay
    /// as they are.
    /// </summary>
    public void Dispose() => Folder.Dispose();
}

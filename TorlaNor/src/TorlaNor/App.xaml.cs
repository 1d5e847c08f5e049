/*
 * Boots the Prism-based Xamarin.Forms application. RegisterTypes fills the container, and
 * ConfigureModuleCatalog picks one of two module pairs from the configured branding name.
 * OnInitialized then loads the XAML, applies the locale, subscribes to OS theme changes, and
 * applies the default style and the stored theme. OnStart starts App Center with keys from the
 * configuration service, records a start event and navigates to the loading page, reporting any
 * failure to Crashes. Many steps resolve services from the container, so they depend on the
 * registrations made in RegisterTypes.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Prism;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Plugin.Popups;
using Prism.Unity;

using TorlaNor.Data.Abstractions;
using TorlaNor.Data.BackendClient;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Common;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.Common.XForms.Network;
using TorlaNor.Common.XForms.Services;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Network;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bluetooth.Managers;
using TorlaNor.Common.Security;
using TorlaNor.Common.Session;
using TorlaNor.Common.XForms.SystemServices;
using TorlaNor.Common.XForms.System;
using TorlaNor.Data;
using TorlaNor.Data.BackendClient.V2;
using TorlaNor.Data.Configuration;
using TorlaNor.Data.FileStorage;
using TorlaNor.Abstractions.Security;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.System;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Abstractions.FileStorage;
using TorlaNor.TuningPro;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Views.Plus;
using TorlaNor.Plus;
using TorlaNor.Views.TuningPro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace TorlaNor
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The initializer goes to the Prism base for platform-specific setup, and null is allowed.
        /// </summary>
        public App(IPlatformInitializer initializer = null)
            : base(initializer) { }

        /// <summary>
        /// The XAML resources and locale are set up before the awaited style and theme step, and
        /// the OS theme handler is attached before the stored theme is applied.
        /// </summary>
        protected override async void OnInitialized()
        {
            this.InitializeComponent();
            this.InitializeLocalization();
            this.OnThemeChangeEventHandler();
            await this.ApplyStylesAndThemes();
        }

        private void InitAppCenter()
        {
            IConfigurationService configurationService = this.Container.Resolve<IConfigurationService>();

            // Both platform keys go in one semicolon-separated string of the form android=A;ios=B.
            // The SDK uses the entry for the running platform, and only Analytics and Crashes are
            // enabled.
            AppCenter.Start("android=" + configurationService.AppCenterAndroidSecretKey + ";" +
                                   "ios=" + configurationService.AppCenterIosSecretKey,
                typeof(Analytics), typeof(Crashes));
        }

        private void InitializeLocalization()
        {
            var localizationService = this.Container.Resolve<ILocalizationService>();
            var currentCultureInfo = localizationService.GetCurrentCultureInfo();
            // Reapplies the culture the service reports as current, so later localized lookups use
            // it.
            localizationService.SetLocale(currentCultureInfo);
        }

        void OnThemeChangeEventHandler()
        {
            // The handler resolves the theme service on every change instead of keeping one. Dark
            // and Light map to their own setters, and any other requested theme goes to the
            // unspecified setter.
            Current.RequestedThemeChanged += (s, a) =>
            {
                IThemeAdapterService themeService = this.Container.Resolve<IThemeAdapterService>();

                if (themeService != null)
                {
                    if (a.RequestedTheme == OSAppTheme.Dark)
                        themeService.SetDarkTheme();
                    else if (a.RequestedTheme == OSAppTheme.Light)
                        themeService.SetLightTheme();
                    else
                        themeService.SetUnspecifiedTheme();
                }
            };
        }

        async Task ApplyStylesAndThemes()
        {
            IStyleManager styleManager = this.Container.Resolve<IStyleManager>();
            // The style named default is applied first, and only then is the stored user theme
            // read and applied.
            styleManager.ApplyStyle("default");

            await this.ApplyUserTheme();
        }

        private async Task ApplyUserTheme()
        {
            // A failure while reading the settings is swallowed, so startup continues with
            // UserAppTheme unchanged.
            try
            {
                ITorlaNorSettingsFacade settings = this.Container.Resolve<ITorlaNorSettingsFacade>();
                bool? useSystemThemeSetting = await settings.GetSystemThemeSettingAsync();
                bool? appThemeSetting = await settings.GetAppThemeSettingAsync();

                // If the use-system setting is true, the result is Unspecified and the app follows
                // the OS. Otherwise an app setting of true gives Dark, and false or null gives
                // Light.
                Application.Current.UserAppTheme = (useSystemThemeSetting.HasValue && useSystemThemeSetting.Value) ?
                    OSAppTheme.Unspecified :
                        appThemeSetting.HasValue && appThemeSetting.Value ? OSAppTheme.Dark : OSAppTheme.Light;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Register returns a new instance on each resolve, while RegisterSingleton shares one
        /// instance, such as the single IUserSession. The configuration service is one prebuilt
        /// instance.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<INetworkService, NetworkService>();
            containerRegistry.RegisterInstance<IConfigurationService>(new ConfigurationService("TorlaNor"));
            containerRegistry.Register<IBackendDataService, BackendDataService>();
            containerRegistry.Register<IBackendDataServiceV2, BackendDataServiceV2>();
            containerRegistry.RegisterSingleton<IKeyManager, KeyManager>();
            containerRegistry.RegisterSingleton<ITorlaNorAes, TorlaNorAes>();
            containerRegistry.RegisterSingleton<ITorlaNorEncryptionEngine, TorlaNorEncryptionEngine>();
            containerRegistry.RegisterSingleton<IConfigFileCryptoManager, ConfigFileCryptoManager>();
            containerRegistry.RegisterSingleton<ICarConfigUploader, CarConfigUploader>();
            containerRegistry.RegisterSingleton<IUserSession, UserSession>();
            containerRegistry.RegisterSingleton<IFlashlightService, FlashlightService>();
            containerRegistry.RegisterSingleton<IDemoChipModuleManager, DemoTorlaNorChipModuleManager>();
            containerRegistry.RegisterSingleton<IChipModuleManager, TorlaNorChipModuleManager>();
            containerRegistry.Register<IWarmupTimerService, WarmupTimerService>();
            containerRegistry.RegisterSingleton<ICarConfigUpgradeFacade, CarConfigUpgradeFacade>();
            containerRegistry.Register<IObjectStorageService, ObjectStorageService>();
            containerRegistry.RegisterSingleton<IPinContainer, PinContainer>();
            containerRegistry.RegisterSingleton<IBluetoothCheckService, BluetoothCheckService>();
            containerRegistry.RegisterSingleton<IAppInfoService, AppInfoService>();
        }

        protected override async void OnStart()
        {
            try
            {
                // App Center is started before the first TrackEvent so the event goes to a running
                // Analytics service.
                this.InitAppCenter();

                Analytics.TrackEvent(Constants.TrackEventNames.AppStarted);

                // Any exception in these steps, including navigation, is sent to
                // Crashes.TrackError instead of propagating out of OnStart.
                await NavigationService.NavigateAsync("LoadingPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnSleep()
        {
            // Lets the popup plugin react to the app moving to the background.
            this.PopupPluginOnSleep();
        }

        protected override void OnResume()
        {
            Analytics.TrackEvent(Constants.TrackEventNames.AppResumed);
            // The resume event is recorded before the popup plugin is notified.
            this.PopupPluginOnResume();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // Resolving here relies on the configuration instance registered in RegisterTypes.
            IConfigurationService configurationService = this.Container.Resolve<IConfigurationService>();


            // ToLower makes the match case-insensitive, so TuningPro or TUNINGPRO selects the
            // TuningPro modules, and the return keeps the Plus modules out. Any other name gets
            // the Plus pair, and WhenAvailable loads each module as soon as the catalog is ready.
            if (configurationService.BrandingName.ToLower() == "tuningpro")
            {
                moduleCatalog.AddModule<TuningProViewsModule>(InitializationMode.WhenAvailable);
                moduleCatalog.AddModule<TuningProModule>(InitializationMode.WhenAvailable);
                return;
            }

            moduleCatalog.AddModule<TorlaNorPlusViewsModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<TorlaNorPlusModule>(InitializationMode.WhenAvailable);
        }
    }
}

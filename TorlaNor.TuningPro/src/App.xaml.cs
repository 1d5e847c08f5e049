/*
 * Creates the application object and runs its startup work. The constructor stores the injected
 * services, loads the XAML part, applies the "default" style, tries a database location migration
 * and then sets an AppShell built with a view model from the container as the main page. OnStart
 * then forces the dark theme, re-applies the locale reported by the localization service, starts
 * AppCenter and records an app-start event. The theme, event and migration steps log any exception
 * through the injected logger and do not rethrow it, so startup continues.
 */
using System;
using System.Globalization;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Common.Constants;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using TorlaNor.Views.TuningPro;

namespace TorlaNor.TuningPro
{
    public partial class App
    {
        /// <summary>
        /// Kept so services such as the shell view model and the localization service are resolved
        /// when they are needed, not passed in through the constructor.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;
        private readonly IConfigurationService _configurationService;
        private readonly IDatabaseMigrationService _databaseMigrationService;


        public App(
            IServiceProvider serviceProvider,
            IStyleManager styleManager,
            ILogger logger,
            IConfigurationService configurationService,
            IDatabaseMigrationService databaseMigrationService)
        {
            _serviceProvider = serviceProvider;
            _logger = logger;
            _configurationService = configurationService;
            _databaseMigrationService = databaseMigrationService;

            // Loads the XAML part of this partial class before the style is applied and the main
            // page is set.
            InitializeComponent();

            // "default" is one of the two keys given to the StyleManager in
            // MauiProgram.RegisterServices.
            styleManager.ApplyStyle("default");

            // Runs before the shell and its view model are created; a failure is logged inside
            // MigrateDatabase and construction goes on.
            MigrateDatabase();

            // GetService returns null when AppShellViewModel is not registered, and that null is
            // passed to AppShell.
            MainPage = new AppShell(styleManager, _serviceProvider.GetService<AppShellViewModel>());
        }

        /// <summary>
        /// AppCenter must be started before ReportAppStart, because the tracked event goes through
        /// the AppCenter Analytics module.
        /// </summary>
        protected override void OnStart()
        {
            ApplyUserTheme();
            InitializeLocalization();
            InitAppCenter();
            ReportAppStart();
        }

        private void InitializeLocalization()
        {
            // Both calls use null-conditional access, so when the service is not registered the
            // locale is left unchanged and no exception is thrown.
            ILocalizationService localizationService = _serviceProvider.GetService<ILocalizationService>();
            CultureInfo cultureInfo = localizationService?.GetCurrentCultureInfo();
            localizationService?.SetLocale(cultureInfo);
        }

        private void ApplyUserTheme()
        {
            try
            {
                // Sets the dark theme every time, whatever the system setting is.
                Current.UserAppTheme = AppTheme.Dark;

            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error at ApplyUserTheme");
            }
        }

        private void InitAppCenter()
        {
            // Builds an "android=...;ios=..." secret string from the two keys in configuration and
            // turns on the Analytics and Crashes modules. This call is not wrapped in a try block.
            AppCenter.Start($"android={_configurationService.AppCenterAndroidSecretKey};" +
                            $"ios={_configurationService.AppCenterIosSecretKey}",
                typeof(Analytics),
                typeof(Crashes));
        }

        private void ReportAppStart()
        {
            try
            {
                Analytics.TrackEvent(TrackEventNames.AppStarted);
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, $"Error executing {nameof(ReportAppStart)} on app start.");
            }
        }

        /// <summary>
        /// Returns the migration result, or false when the migration throws.
        /// </summary>
        private bool MigrateDatabase()
        {
            try
            {
                return _databaseMigrationService.DatabaseLocationMigration();
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, $"Error executing {nameof(MigrateDatabase)} on app start."); ;
            }

            return false;
        }
    }
}

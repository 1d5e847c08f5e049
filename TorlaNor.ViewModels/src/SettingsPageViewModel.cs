/*
 * Backs the application settings screen. On navigation it loads the stored settings into bindable
 * properties, and a PropertyChanged handler writes each later change back through the settings
 * facade, applying the theme first where the theme changes. Commands search for car configuration
 * updates, clear the modules' paired-device lists, show info and open the external app service,
 * each wrapped in ExecuteAsBusy. In demo mode the demo module manager is used and automatic
 * updates are not saved, while update search and device-list clearing only show a warning. Loading
 * goes through the same setters, so any loaded value that differs from the current one is also
 * written back.
 */
using System;
using System.Threading.Tasks;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Obd2.Bluetooth;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using OSAppTheme = Microsoft.Maui.ApplicationModel.AppTheme;
using Microsoft.AppCenter.Analytics;

namespace TorlaNor.ViewModels
{
    public class SettingsPageViewModel : BaseViewModel, INavigationAware
    {
        private readonly ICarConfigUpgradeFacade _carConfigUpgradeFacade;
        protected readonly ICarProfilesRepository CarProfilesRepository;
        private readonly IChipModuleManager _chipModuleManager;
        private readonly IOpenCaristaAppService _openCaristaAppService;
        private readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;

        private bool _automaticUpdatesEnabled;
        private bool _isCaristaLinkVisible;
        private bool _useSystemTheming;
        private bool _appTheme;
        private bool _smartWarmupTimerEnabled;
        private bool _limiterDuringWarmupTimerEnabled;

        public SettingsPageViewModel(ICarProfilesRepository carProfilesRepository,
            ITorlaNorSettingsFacade torlaNorSettingsFacade,
            ICarConfigUpgradeFacade carConfigUpgradeFacade,
            IOpenCaristaAppService openCaristaAppService,
            IChipModuleManager chipModuleManager,
            IDemoChipModuleManager demoChipModuleManager,
            IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _torlaNorSettingsFacade = torlaNorSettingsFacade;
            CarProfilesRepository = carProfilesRepository;
            _carConfigUpgradeFacade = carConfigUpgradeFacade;
            _openCaristaAppService = openCaristaAppService;
            // Chosen once, here. Both device-list helpers go through this manager, so a change of
            // demo mode after construction does not switch it.
            _chipModuleManager = UserSession.IsInDemoMode ? demoChipModuleManager : chipModuleManager;

            // Runs for every property change, including those made by BindSettingsAsync. Save
            // failures reach the user only through the error dialogs the save helpers show.
            PropertyChanged += async (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(AutomaticUpdatesEnabled):
                        // In demo mode nothing is saved and the stored value stays as it was,
                        // though the toggle still changes on screen.
                        await StoreSettingSettingAsync(() => UserSession.IsInDemoMode ? Task.FromResult(false) : _torlaNorSettingsFacade.SaveAutomaticUpdateEnabledSettingAsync(AutomaticUpdatesEnabled));
                        break;
                    case nameof(UseSystemTheming):
                        // The theme is applied before saving, so the screen changes even if the
                        // save then fails.
                        ApplySelectedTheme();
                        await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveSystemThemeSettingAsync(UseSystemTheming));
                        break;
                    case nameof(AppTheme):
                        // While the system theme is followed, an AppTheme change is kept only in
                        // memory; it is neither applied nor saved.
                        if (!UseSystemTheming)
                        {
                            ApplySelectedTheme();
                            // This save helper catches failures itself and shows the same
                            // GeneralSaveError message as the other settings.
                            await StoreAppThemeSettingAsync(AppTheme);
                        }
                        break;
                    case nameof(SmartWarmupTimerEnabled):
                        await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveSmartWarmupTimerEnabledSettingAsync(SmartWarmupTimerEnabled));
                        break;
                    case nameof(LimiterDuringWarmupTimerEnabled):
                        await StoreSettingSettingAsync(() => _torlaNorSettingsFacade.SaveLimiterActivatedSettingAsync(LimiterDuringWarmupTimerEnabled));
                        break;
                }
            };

            SearchForCarUpdatesCommand = new AsyncRelayCommand(async () => { await ExecuteAsBusy(async () => await SearchForCarUpdatesAsync()); });
            ClearDeviceListCommand = new AsyncRelayCommand(async () => { await ExecuteAsBusy(async () => await ClearDeviceListAsync()); });
            InfoCommand = new AsyncRelayCommand(async () => { await ExecuteAsBusy(async () => await OpenInfoAsync()); });
            GoToCaristaCommand = new AsyncRelayCommand(async () => { await ExecuteAsBusy(async () => await GoToCaristaAsync()); });
        }

        public IAsyncRelayCommand SearchForCarUpdatesCommand { get; set; }

        public IAsyncRelayCommand ClearDeviceListCommand { get; set; }

        public IAsyncRelayCommand InfoCommand { get; set; }

        public IAsyncRelayCommand GoToCaristaCommand { get; set; }

        public bool AutomaticUpdatesEnabled
        {
            get => _automaticUpdatesEnabled;
            set => SetProperty(ref _automaticUpdatesEnabled, value);
        }

        public bool IsCaristaLinkVisible
        {
            get => _isCaristaLinkVisible;
            set => SetProperty(ref _isCaristaLinkVisible, value);
        }

        public bool UseSystemTheming
        {
            get => _useSystemTheming;
            set => SetProperty(ref _useSystemTheming, value);
        }

        /// <summary>
        /// true selects the dark theme and false the light one, as mapped in ApplySelectedTheme.
        /// </summary>
        public bool AppTheme
        {
            get => _appTheme;
            set => SetProperty(ref _appTheme, value);
        }

        public bool SmartWarmupTimerEnabled
        {
            get => _smartWarmupTimerEnabled;
            set => SetProperty(ref _smartWarmupTimerEnabled, value);
        }

        public bool LimiterDuringWarmupTimerEnabled
        {
            get => _limiterDuringWarmupTimerEnabled;
            set => SetProperty(ref _limiterDuringWarmupTimerEnabled, value);
        }

        private void ApplySelectedTheme()
        {
            // Unspecified lets the platform follow the OS theme. Otherwise AppTheme picks the
            // theme; for example, UseSystemTheming false with AppTheme true gives Dark.
            Application.Current.UserAppTheme = UseSystemTheming
                ? OSAppTheme.Unspecified
                : (AppTheme ? OSAppTheme.Dark : OSAppTheme.Light);
        }
        
        private async Task SearchForCarUpdatesAsync()
        {
            // Demo mode never reaches the upgrade facade; it only shows the not-supported warning.
            if (UserSession.IsInDemoMode)
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"), TranslateManager.TranslateKey("NotSupportedInDemoMode"), TranslateManager.TranslateKey("CloseButton"));
                return;
            }
            
            try
            {
                CarConfigUpgradeStatus upgradeResult = await _carConfigUpgradeFacade.CarConfigUpgradeAsync();

                // Success and AlreadyAvailable each show an info message, and NoActionNeeded shows
                // nothing. Any other status is reported like a thrown exception, as a failed
                // upload.
                switch (upgradeResult)
                {
                    case CarConfigUpgradeStatus.Success:
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("InfoPageTitle"),
                            TranslateManager.TranslateKey("ConfigUploadSucceded"), TranslateManager.TranslateKey("OkMessage"));
                        break;
                    case CarConfigUpgradeStatus.AlreadyAvailable:
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("InfoPageTitle"),
                            TranslateManager.TranslateKey("NoUpdatesForYourCar"), TranslateManager.TranslateKey("OkMessage"));
                        break;
                    case CarConfigUpgradeStatus.NoActionNeeded:
                        break;
                    default:
                        await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"),
                            TranslateManager.TranslateKey("ConfigUploadFailed"), TranslateManager.TranslateKey("OkMessage"));
                        break;
                }
            }
            catch
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"),
                    TranslateManager.TranslateKey("ConfigUploadFailed"), TranslateManager.TranslateKey("OkMessage"));
            }
        }

        private async Task OpenInfoAsync()
        {
            await ExecuteAsBusy(async () => await DialogService.DisplayInfoMessage(
                TranslateManager.TranslateKey("ApplicationSettingsTitle"), TranslateManager.TranslateKey("ApplicationSettingsInfo")));
        }

        private async Task GoToCaristaAsync()
        {
            await ExecuteAsBusy(async () => await _openCaristaAppService.GoToCaristaAsync());
        }

        private async Task ClearDeviceListAsync()
        {
            // Same demo-mode guard as the update search, checked before any profile or device is
            // touched.
            if (UserSession.IsInDemoMode)
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("Warning"), TranslateManager.TranslateKey("NotSupportedInDemoMode"), TranslateManager.TranslateKey("CloseButton"));
                return;
            }
            
            try
            {
                // A null active profile makes the next line throw; that lands in the catch and
                // shows ClearListError.
                var defaultCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync();
                var defaultTuningDevice = defaultCarProfile.RegisteredTuningProduct;
                var defaultXlrDevice = defaultCarProfile.RegisteredXlrProduct;

                // Tuning is handled first, then Xlr, each with its own confirmation, so the user
                // can clear one module and keep the other.
                if (defaultTuningDevice is not null)
                {
                    bool answer = await DialogService.DisplayConfirmationMessage(TranslateManager.TranslateKey("ClearListTitle"), string.Format(TranslateManager.TranslateKey("ClearDevice"), defaultTuningDevice.DiscoveryName));

                    if (answer)
                    {
                        // The module's own list is cleared first. The profile loses the product
                        // only after the module confirms, so a failed clear leaves the stored
                        // pairing as it was.
                        bool success = await SendTuningClearDeviceListAsync();

                        if (!success)
                        {
                            await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"), string.Format(TranslateManager.TranslateKey("ErrorClearingDevice"), defaultTuningDevice.DiscoveryName), TranslateManager.TranslateKey("TryAgainButton"));
                        }
                        else
                        {
                            defaultCarProfile.DeleteTuning();

                            // Saved right away, so the tuning removal is kept even if the Xlr step
                            // below throws.
                            await CarProfilesRepository.UpdateCarProfileAsync(defaultCarProfile);
                            Analytics.TrackEvent(TrackEventNames.ClearedUsedModules, null);
                        }
                    }
                }

                if (defaultXlrDevice is not null)
                {
                    bool answer = await DialogService.DisplayConfirmationMessage(TranslateManager.TranslateKey("ClearListTitle"), string.Format(TranslateManager.TranslateKey("ClearDevice"), defaultXlrDevice.DiscoveryName));

                    if (answer)
                    {
                        bool success = await SendXlrClearDeviceListAsync();

                        if (!success)
                        {
                            await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"), string.Format(TranslateManager.TranslateKey("ErrorClearingDevice"), defaultXlrDevice.DiscoveryName), TranslateManager.TranslateKey("TryAgainButton"));
                        }
                        else
                        {
                            defaultCarProfile.DeleteXlr();

                            // Saves the same profile object again; if both steps succeeded, it now
                            // has neither product.
                            await CarProfilesRepository.UpdateCarProfileAsync(defaultCarProfile);
                            Analytics.TrackEvent(TrackEventNames.ClearedUsedModules, null);
                        }
                    }
                }

                // When clearing left no car profile, the app returns to the add-first-product
                // flow.
                if (!await CarProfilesRepository.HasCarProfileAsync())
                {
                    await NavigationService.NavigateToAsync(NavigationRootRoutes.AddFirstProductRoute);
                }
            }
            catch
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"), TranslateManager.TranslateKey("ClearListError"), TranslateManager.TranslateKey("CloseButton"));
            }
        }

        private async Task StoreSystemThemeSettingAsync(bool on)
        {
            try
            {
                await _torlaNorSettingsFacade.SaveSystemThemeSettingAsync(on);
            }
            catch
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"), TranslateManager.TranslateKey("GeneralSaveError"), TranslateManager.TranslateKey("CloseButton"));
            }
        }

        private async Task StoreAppThemeSettingAsync(bool on)
        {
            try
            {
                await _torlaNorSettingsFacade.SaveAppThemeSettingAsync(on);
            }
            catch
            {
                await DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"), TranslateManager.TranslateKey("GeneralSaveError"), TranslateManager.TranslateKey("CloseButton"));
            }
        }
        
        private Task StoreSettingSettingAsync<T>(Task executingFunction,
            string warningMessageLocKey = "GeneralSaveError")
        {
            try
            {
                return executingFunction;
            }
            catch
            {
                _ = DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"),
                    TranslateManager.TranslateKey(warningMessageLocKey), TranslateManager.TranslateKey("CloseButton"));
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// executingFunction is awaited inside the try, so a synchronous throw or a fault in the
        /// returned task shows a save error.
        /// </summary>
        private async Task<bool> StoreSettingSettingAsync(Func<Task<bool>> executingFunction,
            string warningMessageLocKey = "GeneralSaveError")
        {
            try
            {
                return await executingFunction();
            }
            catch
            {
                // The dialog is started but not awaited, so false is returned at once while the
                // message is still showing.
                _ = DialogService.DisplayMessage(TranslateManager.TranslateKey("ErrorTitle"),
                    TranslateManager.TranslateKey(warningMessageLocKey), TranslateManager.TranslateKey("CloseButton"));

                return false;
            }
        }

        /// <summary>
        /// Any exception, including one from a missing Xlr device, becomes false, and the caller
        /// then shows the retry message for that device.
        /// </summary>
        private async Task<bool> SendXlrClearDeviceListAsync()
        {
            try
            {
                return await _chipModuleManager.XlrBluetoothDevice.ClearDeviceListAsync();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works like the Xlr helper, but for the tuning device.
        /// </summary>
        private async Task<bool> SendTuningClearDeviceListAsync()
        {
            try
            {
                return await _chipModuleManager.TuningBluetoothDevice.ClearDeviceListAsync();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Setting the properties raises PropertyChanged. Each loaded value that differs from the
        /// current one is therefore saved again, and theme changes are applied.
        /// </summary>
        private async Task BindSettingsAsync()
        {
            try
            {
                // && short-circuits, so in demo mode the OBD lookup never runs and the link stays
                // hidden.
                IsCaristaLinkVisible = !UserSession.IsInDemoMode && await IsObdEnabled();

                bool? autoUpdateEnabled = await _torlaNorSettingsFacade.GetAutomaticUpdateEnabledSettingAsync();
                // A setting that was never stored (null) is read as false.
                AutomaticUpdatesEnabled = autoUpdateEnabled != null && autoUpdateEnabled.Value;
                bool? systemThemingEnabled = await _torlaNorSettingsFacade.GetSystemThemeSettingAsync();
                UseSystemTheming = systemThemingEnabled != null && systemThemingEnabled.Value;
                // Loaded after UseSystemTheming, so the AppTheme handler sees the stored
                // system-theme choice; with system theming on, the loaded AppTheme is neither
                // applied nor saved.
                bool? appThemeEnabled = await _torlaNorSettingsFacade.GetAppThemeSettingAsync();
                AppTheme = appThemeEnabled != null && appThemeEnabled.Value;
                bool? smartWarmupTimerEnabled = await _torlaNorSettingsFacade.GetSmartWarmupTimerEnabledSettingAsync();
                SmartWarmupTimerEnabled = smartWarmupTimerEnabled != null && smartWarmupTimerEnabled.Value;
                bool? limiterActivated = await _torlaNorSettingsFacade.GetLimiterActivatedSettingAsync();
                LimiterDuringWarmupTimerEnabled = limiterActivated != null && limiterActivated.Value;
            }
            catch
            {
                // A failure stops loading at that point: properties already set keep their loaded
                // values, and the rest keep their earlier values.
                return;
            }
        }

        private async Task<bool> IsObdEnabled()
        {
            try
            {
                // A missing profile or tuning product throws here and reads as false, which hides
                // the link.
                return (await CarProfilesRepository.GetActiveCarProfileAsync()).RegisteredTuningProduct.IsObd;
            }
            catch
            {
                return false;
            }
        }
        
        public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
        {
        }

        /// <summary>
        /// async void: navigation cannot await this, so the screen may show before the settings are
        /// loaded.
        /// </summary>
        public async void OnNavigatedTo(NavigatedToEventArgs parameters)
        {
            await BindSettingsAsync();
        }
    }
}

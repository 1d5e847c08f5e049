/*
 * Builds and holds the shell flyout menu, with commands that navigate to root routes and then
 * close the flyout. The menu is built once from the constructor on a background task. It is
 * rebuilt as a whole when the OBD error count changes, when a profiles-changed message arrives,
 * when the style changes, and after the demo toggle runs. A demo mode change on its own only
 * retitles the existing demo item. Which items appear and which are enabled depend on the
 * registered profiles and the active profile at build time, looked up through the car profiles
 * repository.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.Session;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Messages;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Localization;
using TorlaNor.Models;
using LocalizationResources = TorlaNor.Localization.TuningPro.LocalizationResources;

namespace TorlaNor.ViewModels
{
    public partial class AppShellViewModel :
        ObservableObject
    {
        protected readonly ICarProfilesRepository CarProfilesRepository;
        protected readonly IPeripheralsStatusMonitorService _peripheralsStatusMonitorService;
        protected readonly ILogger _logger;
        protected readonly INavigationService _navigationService;
        private readonly IServiceProvider _serviceProvider;
        private readonly IUserSession _userSession;
        private readonly IStyleManager _styleManager;

        /// <summary>
        /// Every rebuild replaces the whole collection. It stays null until the first background
        /// build completes, which is why the demo handler reads it with a null check.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<ShellFlyoutMenuItem> _menuItems;

        /// <summary>
        /// Holds the last error count received. It is used to skip rebuilds when the count has not
        /// changed, and to choose the error item's tag.
        /// </summary>
        [ObservableProperty]
        private int _numberOfObdErrors;

        [ObservableProperty]
        private bool _mainMenuDisplayed;

        [ObservableProperty]
        bool _isFlyoutOpen;

        [ObservableProperty]
        string _title;

        public AppShellViewModel(
           IStyleManager styleManager,
           IUserSession userSession,
           INavigationService navigationService,
           ICarProfilesRepository carProfilesRepository,
           IPeripheralsStatusMonitorService peripheralsStatusMonitorService,
           ILogger logger,
           IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _userSession = userSession;
            _styleManager = styleManager;
            CarProfilesRepository = carProfilesRepository;
            _logger = logger;
            _navigationService = navigationService;
            _peripheralsStatusMonitorService = peripheralsStatusMonitorService;

            // Null counts and repeated counts are ignored. For example, going from 0 to 3 stores 3
            // and rebuilds, so the error item gets the flag tag, while a second report of 3 does
            // nothing.
            _peripheralsStatusMonitorService.OnNoOfOdbErrorsChanged += async (sender, e) =>
            {
                if (e.NoOfObdErrors.HasValue && e.NoOfObdErrors.Value != NumberOfObdErrors)
                {
                    NumberOfObdErrors = e.NoOfObdErrors.Value;
                    MenuItems = await ConstructMainMenuAsync();
                }
            };

            // Finds the item by its "demo" tag and renames it in place. If the menu is not built
            // yet, nothing changes, and the next build reads IsInDemoMode itself.
            _userSession.DemoModeChanged += (_, isInDemoMode) =>
            {
                var demoItem = MenuItems?.FirstOrDefault(x => x.Tag == "demo");
                if (demoItem is not null)
                {
                    demoItem.Title = isInDemoMode ?
                        LocalizationResources.AppResources.StopDemoMenuItem :
                        LocalizationResources.AppResources.DemoMenuItem;
                }
            };

            // A constructor cannot await, so the first build runs on the thread pool and assigns
            // MenuItems from there when it is done.
            Task.Run(async () =>
            {
                MenuItems = await ConstructMainMenuAsync();
            });

            // A page's menu button opens the flyout, and added or deleted profiles rebuild the menu,
            // as the master page received these messages.
            var messenger = serviceProvider.GetRequiredService<IMessenger>();
            // The message carries the requested flyout state, and that value is copied straight
            // into IsFlyoutOpen.
            messenger.Register<DisplayMainMenuNotifyMessage>(this, (_, open) => IsFlyoutOpen = open.Value);
            messenger.Register<RegisteredCarProfilesChangeNotifyMessage>(this, async (_, _) => MenuItems = await ConstructMainMenuAsync());

            styleManager.StyleChanged += async (a, b) =>
            {
                MenuItems = await ConstructMainMenuAsync();
            };
        }

        /// <summary>
        /// Returns a new collection each time, with five items in a fixed order: drive settings,
        /// profiles, support, settings and demo. An error item is added when the active profile's
        /// product is OBD. The profile check runs once here, and its result enables or disables the
        /// drive settings and settings items.
        /// </summary>
        public virtual async Task<ObservableCollection<ShellFlyoutMenuItem>> ConstructMainMenuAsync()
        {
            var hasProfilesRegistered = await HasProfilesRegisteredAsync();

            var mainMenuDataSource = new ObservableCollection<ShellFlyoutMenuItem>
            {
                new()
                {
                    Title = LocalizationResources.AppResources.DriveSettingsMenuItem,
                    Command = new AsyncRelayCommand(async () =>
                    {
                        // The active profile is read at click time, not at build time, so the
                        // route follows whatever profile is active then.
                        var activeProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true);

                        if (activeProfile is null)
                        {
                            await _navigationService.NavigateToRootAsync(NavigationRootRoutes.CarProfilesSelectionPageRoute);
                        }
                        else
                        {
                            // For example, an active profile with HasRx true opens the Rx drive
                            // settings page, and any other profile opens the standard drive
                            // settings page.
                            var route = activeProfile.HasRx ?
                                NavigationRootRoutes.RxDriveSettingsPageRoute :
                                NavigationRootRoutes.DriveSettingsPageRoute;

                            await _navigationService.NavigateToRootAsync(route);
                        }

                        IsFlyoutOpen = false;
                    }),
                    IsMenuItemEnabled = hasProfilesRegistered
                },
                new()
                {
                    Title = LocalizationResources.AppResources.ProfilesMenuItem,
                    Command = new AsyncRelayCommand(async () =>
                    {
                        // Checks for profiles again on click, because profiles may have been added
                        // since the menu was built. This writes to the captured local, but items
                        // already built keep their enabled state.
                        hasProfilesRegistered = await HasProfilesRegisteredAsync();
                        await _navigationService.NavigateToRootAsync(hasProfilesRegistered ?
                            Common.Constants.NavigationRootRoutes.CarProfilesPageRoute :
                            Common.Constants.NavigationRootRoutes.AddFirstProductPageRoute);
                        IsFlyoutOpen = false;
                    })
                },
                new()
                {
                    Title = LocalizationResources.AppResources.SupportMenuItem,
                    Tag = "supportmenu",
                    Command = new AsyncRelayCommand(async () =>
                    {
                        await _navigationService.NavigateToRootAsync("SupportPage");
                        IsFlyoutOpen = false;
                    }),
                },
                new()
                {
                    Title = LocalizationResources.AppResources.SettingsMenuItem,
                    Tag = "settingsmenu",
                    IsMenuItemEnabled = hasProfilesRegistered,
                    Command = new AsyncRelayCommand(async () =>
                    {
                        await _navigationService.NavigateToRootAsync(NavigationRootRoutes.SmartSettingsPageRoute);
                        IsFlyoutOpen = false;
                    })
                },
                new()
                {
                    Tag = "demo",
                    Title = _userSession.IsInDemoMode ?
                                            LocalizationResources.AppResources.StopDemoMenuItem :
                                            LocalizationResources.AppResources.DemoMenuItem,
                    Command = new AsyncRelayCommand(async () =>
                    {
                        // The old state is read before the flag is flipped. When leaving demo
                        // mode, the style is reset to "default" first.
                        if (_userSession.IsInDemoMode)
                        {
                            _styleManager.ApplyStyle("default");
                        }

                        // For example, turning demo off sets the flag to false, logs "disabled",
                        // and then picks a page from the stored profiles.
                        _userSession.IsInDemoMode = !_userSession.IsInDemoMode;
                        Analytics.TrackEvent(TrackEventNames.DemoModeSwitch,
                            new System.Collections.Generic.Dictionary<string, string> { { TrackEventKeys.Mode, _userSession.IsInDemoMode ? "enabled" : "disabled" } });

                        if (_userSession.IsInDemoMode)
                        {
                            await _navigationService.NavigateToRootAsync(NavigationRootRoutes.CarProfilesSelectionPageRoute);
                        }
                        else
                        {
                            // A null list counts as no profiles, because null > 0 is false. That
                            // case leads to the add-first-product page.
                            var profiles = await CarProfilesRepository.GetAllProfilesAsync(false, true);
                            if (profiles?.Count > 0)
                            {
                                await _navigationService.NavigateToRootAsync(NavigationRootRoutes.CarProfilesSelectionPageRoute);
                            }
                            else
                            {
                                await _navigationService.NavigateToRootAsync(NavigationRootRoutes.AddFirstProductPageRoute);
                            }
                        }

                        IsFlyoutOpen = false;
                        // Rebuilds the menu so the demo title and the enabled states match the new
                        // mode.
                        MenuItems = await ConstructMainMenuAsync();
                    })
                }
            };

            // Index 2 places the error item after profiles. The order becomes drive settings,
            // profiles, errors, support, settings, demo.
            if (await ShowOdbErrorMenuItemAsync())
            {
                mainMenuDataSource.Insert(2,
                    new ShellFlyoutMenuItem
                    {
                        Title = LocalizationResources.AppResources.ErrorNotificationsMenuItem,
                        IsMenuItemEnabled = true,
                        Tag = NumberOfObdErrors != 0 ? "show-error-flag" : "",
                        Command = new AsyncRelayCommand(async () =>
                        {
                            await _navigationService.NavigateToRootAsync(Common.Constants.NavigationRootRoutes.EngineCodesPageRoute);
                            IsFlyoutOpen = false;
                        })
                    });
            }

            return mainMenuDataSource;
        }

        /// <summary>
        /// An exception thrown while starting the call is logged and gives false. The returned task
        /// itself is passed on without awaiting, so a failure inside it reaches the caller's await.
        /// </summary>
        private Task<bool> HasProfilesRegisteredAsync()
        {
            try
            {
                return CarProfilesRepository.HasCarProfileAsync();
            }
            catch (Exception ex)
            {
                _logger?.LogError("Problem generating menu, exception in HasProfilesRegisteredAsync: " + ex?.Message);
            }

            return Task.FromResult(false);
        }

        private async Task<bool> ShowOdbErrorMenuItemAsync()
        {
            try
            {
                using var cts = new System.Threading.CancellationTokenSource();
                // Limits the active profile lookup to two seconds. A cancellation or any other
                // exception is logged and hides the error item instead of failing the menu build.
                cts.CancelAfter(2000);

                var activeProfile = await CarProfilesRepository.GetActiveCarProfileAsync(true, cts.Token);
                // A missing profile, a missing registered product or a non-OBD product all give
                // false.
                return activeProfile?.RegisteredTuningProduct?.IsObd ?? false;
            }
            catch (Exception ex)
            {
                _logger?.LogError("Problem generating menu, exception in ShowOdbErrorMenuItemAsync: " + ex?.Message);
            }

            return false;
        }
    }
}

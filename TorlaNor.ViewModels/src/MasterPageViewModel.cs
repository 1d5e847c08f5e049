/*
 * Builds and serves the app's side menu. ConstructMainMenuAsync returns a fresh collection on
 * arrival and again whenever a profile-change or OBD-error message comes in. Each item captures
 * values read at build time: whether any profile exists, the OBD error count and the demo flag.
 * Messages also open or close the menu, and MenuSelectedCommand runs the chosen item's action and
 * then closes it. Item navigation goes through NavigationHelpers.RootMasterPageNavigateAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TorlaNor.Common.Maui.Navigation;
using Microsoft.AppCenter.Analytics;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Messages;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Models;

namespace TorlaNor.ViewModels
{
    public class MasterPageViewModel : BaseViewModel, INavigationAware
    {
        #region Commands

        public IAsyncRelayCommand<MasterPageMenuItem> MenuSelectedCommand { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Used when building the menu and again inside item actions, which query it at click time.
        /// </summary>
        protected readonly ICarProfilesRepository CarProfilesRepository;

        #endregion

        #region Bindable properties

        private ObservableCollection<MasterPageMenuItem> _menuItems;
        public ObservableCollection<MasterPageMenuItem> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }

        /// <summary>
        /// Read at build time to choose the error item's tag, so setting it alone does not change
        /// the menu; the message handler rebuilds after setting it.
        /// </summary>
        private int _numberOfObdErrors;
        public int NumberOfObdErrors
        {
            get => _numberOfObdErrors;
            set => SetProperty(ref _numberOfObdErrors, value);
        }

        /// <summary>
        /// Open state of the menu, set by DisplayMainMenuNotifyMessage and reset to false after any
        /// selection.
        /// </summary>
        private bool _mainMenuDisplayed;
        public bool MainMenuDisplayed
        {
            get => _mainMenuDisplayed;
            set => SetProperty(ref _mainMenuDisplayed, value);
        }

        #endregion

        #region Constructor

        public MasterPageViewModel(ICarProfilesRepository carProfilesRepository, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            CarProfilesRepository = carProfilesRepository;
            // The message's Value is the requested open state and is copied straight to the
            // property.
            Messenger.Register<DisplayMainMenuNotifyMessage>(this, (_, open) =>
            {
                MainMenuDisplayed = open.Value;
            });

            Messenger.Register<RegisteredCarProfilesChangeNotifyMessage>(this, async (_, _) =>
            {
                // Messenger handlers take an Action, so these async handlers run as async void,
                // and their exceptions are not caught here.
                MenuItems = await ConstructMainMenuAsync();
            });

            // The count is stored before the rebuild so the new error item reads the updated
            // value.
            Messenger.Register<NewObdErrorRegisteredChangeNotifyMessage>(this, async (_, noOfErrors) =>
            {
                NumberOfObdErrors = noOfErrors.Value;
                MenuItems = await ConstructMainMenuAsync();
            });

            // The action is awaited before the menu closes, so it stays open while navigation
            // runs; an item without an action only closes the menu.
            MenuSelectedCommand = new AsyncRelayCommand<MasterPageMenuItem>(async selectedMenuItem =>
            {
                if (selectedMenuItem.OnMenuItemClickedAction is object)
                    await selectedMenuItem.OnMenuItemClickedAction.Invoke();

                MainMenuDisplayed = false;
            });
        }

        /// <summary>
        /// Returns six items in a fixed order. Enabled states and the profiles item's target come
        /// from a single HasCarProfileAsync call and stay fixed until the next rebuild.
        /// </summary>
        public virtual async Task<ObservableCollection<MasterPageMenuItem>> ConstructMainMenuAsync()
        {
            var hasProfilesRegistered = await CarProfilesRepository.HasCarProfileAsync();

            return new ObservableCollection<MasterPageMenuItem>
            {
                new MasterPageMenuItem
                {
                    Title = TranslateManager.TranslateKey("DriveSettingsMenuItem"),
                    OnMenuItemClickedAction = async () =>
                    {
                        // Unlike the enabled flag, the active profile is fetched at click time.
                        // With none, the user goes to profile selection; a profile with rx opens
                        // the rx settings page.
                        var currentActiveCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync();

                        if (currentActiveCarProfile is null)
                        {
                            await NavigateTo("CarProfilesSelectionPage");
                        }
                        else
                        {
                            await NavigateTo(!currentActiveCarProfile.HasRx ? "DriveSettingsPage" : "RxDriveSettingsPage");
                        }
                    },
                    IsMenuItemEnabled = hasProfilesRegistered
                },
                new MasterPageMenuItem
                {
                    Title = TranslateManager.TranslateKey("ProfilesMenuItem"),
                    OnMenuItemClickedAction = async () =>
                    {
                        // Uses the flag captured at build time: with no profile at the last
                        // rebuild, this opens AddFirstProductPage.
                        await NavigateTo(hasProfilesRegistered ? "CarProfilesPage" : "AddFirstProductPage");
                    }
                },
                new MasterPageMenuItem
                {
                    Title = TranslateManager.TranslateKey("SupportMenuItem"),
                    Tag = "supportmenu",
                    OnMenuItemClickedAction = async () =>
                    {
                        await NavigateTo("SupportPage");
                    }
                },
                new MasterPageMenuItem
                {
                    Title = TranslateManager.TranslateKey("SettingsMenuItem"),
                    Tag = "settingsmenu",
                    IsMenuItemEnabled = hasProfilesRegistered,
                    OnMenuItemClickedAction = async () =>
                    {
                        await NavigateTo("SmartSettingsPage");
                    }
                },
                new MasterPageMenuItem
                {
                    Title = TranslateManager.TranslateKey("ErrorNotificationsMenuItem"),
                    IsMenuItemEnabled = true,
                    Tag = NumberOfObdErrors != 0 ? "show-error-flag" : "obdErrors",
                    OnMenuItemClickedAction = async () =>
                    {
                        // Sends 0 when errors are flagged and 10 otherwise. This class's own
                        // handler receives it, stores the count and rebuilds, so the tag switches
                        // between "show-error-flag" and "obdErrors".
                        Messenger.Send(new NewObdErrorRegisteredChangeNotifyMessage(NumberOfObdErrors != 0 ? 0 : 10));
                    }
                },
                new MasterPageMenuItem
                {
                    Title = UserSession.IsInDemoMode ? TranslateManager.TranslateKey("StopDemoMenuItem")
                        : TranslateManager.TranslateKey("DemoMenuItem"),
                    OnMenuItemClickedAction = async () =>
                    {
                        // The flag flips first, so the analytics event and the branch below both
                        // see the new mode.
                        UserSession.IsInDemoMode = !UserSession.IsInDemoMode;

                        Analytics.TrackEvent(TrackEventNames.DemoModeSwitch, new Dictionary<string, string>
                        {
                            { TrackEventKeys.Mode, UserSession.IsInDemoMode ? "enabled" : "disabled" }
                        });

                        if (UserSession.IsInDemoMode) // now is in demo mode
                        {
                            await NavigateTo("CarProfilesSelectionPage");
                        }
                        else // exited demo mode
                        {
                            // Get all registered profiles
                            var allRegisteredProfiles = await CarProfilesRepository.GetAllProfilesAsync();

                            // Leaving demo mode chooses from stored profiles. None leads to
                            // AddFirstProductPage, a default profile to its rx or plain drive
                            // settings page, and profiles without a default to selection.
                            if (allRegisteredProfiles is object && allRegisteredProfiles.Count > 0)
                            {
                                // Get the profile which isDefault true
                                var currentlySelectedProfile = allRegisteredProfiles.FirstOrDefault(x => x.IsDefault);

                                if (currentlySelectedProfile is object)
                                {
                                    await NavigateTo(currentlySelectedProfile.HasRx ? "RxDriveSettingsPage" : "DriveSettingsPage");
                                }
                                else
                                {
                                    await NavigateTo("CarProfilesSelectionPage");
                                }
                            }
                            else
                            {
                                await NavigateTo("AddFirstProductPage");
                            }
                        }
                    }
                },
            };
        }

        #endregion

        #region Private members

        /// <summary>
        /// Item navigation passes the page name as a string, with parameters defaulting to null.
        /// </summary>
        protected Task NavigateTo(string page, IDictionary<string, object> parameters = null)
            => NavigationHelpers.RootMasterPageNavigateAsync(NavigationService, page, parameters);

        #endregion

        #region INavigated
        public void OnNavigatedFrom(NavigatedFromEventArgs parameters)
        {
            // Tells listeners the master page was left; the message carries no data.
            Messenger.Send(new MasterPageOnNavigatedFromNotifyMessage());
        }

        public async void OnNavigatedTo(NavigatedToEventArgs parameters)
        {
            // Rebuilt on every arrival, so profile and demo changes made elsewhere show in the
            // menu.
            MenuItems = await ConstructMainMenuAsync();
        }
        #endregion
    }
}

/*
 * Registers this module's pages, popups and dialog services with the Prism container so that
 * navigation and dialog code can resolve them by key or by interface. RegisterTypes first enables
 * popup navigation, then sets up the dialog infrastructure through InitializeDialogServices, then
 * registers the main screens, the OBD flow and the smart-learning calibration flow for navigation.
 * OnInitialized is empty, so the module has no work to do after registration.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Plugin.Popups;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.Obd;
using TorlaNor.ViewModels.SmartLearning;
using TorlaNor.Views.Plus.Obd;
using TorlaNor.Views.Plus.SmartLearning;

namespace TorlaNor.Views.Plus
{
    /// <summary>
    /// Prism calls RegisterTypes on a loaded module before it calls OnInitialized.
    /// </summary>
    public class TorlaNorPlusViewsModule : IModule
    {
        /// <summary>
        /// Left empty because every view and service is only registered here, never created or
        /// started.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Comes from Prism.Plugin.Popups and adds popup-aware navigation, which the popup page
            // registered further down depends on.
            containerRegistry.RegisterPopupNavigationService();
            // Dialog views, view models and services are registered in one helper so that page
            // registrations stay separate.
            InitializeDialogServices(containerRegistry);
            // Without an explicit name, the navigation key for each page is its type name, such as
            // "LoadingPage".
            containerRegistry.RegisterForNavigation<LoadingPage, LoadingPageViewModel>();
            containerRegistry.RegisterForNavigation<MasterPage, MasterPageViewModel>();
            containerRegistry.RegisterForNavigation<CustomNavigationPage>();
            containerRegistry.RegisterForNavigation<DriveSettingsPage, DriveSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<MessagePage, MessagePageViewModel>();
            containerRegistry.RegisterForNavigation<SerialNumberInfoPage, SerialNumberInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<TroubleshootingInfoPage, TroubleshootingInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<AddFirstProductPage, AddFirstProductPageViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<SupportPage, SupportPageViewModel>();
            containerRegistry.RegisterForNavigation<FineTunePage, FineTunePageViewModel>();
            containerRegistry.RegisterForNavigation<EnterSerialPage, EnterSerialPageViewModel>();
            containerRegistry.RegisterForNavigation<ScanBarCodePage, ScanBarCodePageViewModel>();
            containerRegistry.RegisterForNavigation<SmartSettingsPage, SmartSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<EngineCodesPage, EngineCodesPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfilesSelectionPage, CarProfilesSelectionPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfileSettingsPage, CarProfileSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<SmartCarProfileSettingsPage, SmartCarProfileSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfilesPage, CarProfilesPageViewModel>();
            // The explicit key repeats the type name, so navigation calls must use exactly this
            // string.
            containerRegistry.RegisterForNavigation<CarProfilesNewProductPopup, CarProfilesNewProductPopupDialogViewModel>("CarProfilesNewProductPopup");
            // The Rx page variants reuse the same view-model types as DriveSettingsPage and
            // CarProfileSettingsPage, so both views of each pair run the same view-model logic.
            containerRegistry.RegisterForNavigation<RxDriveSettingsPage, DriveSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<RxCarProfileSettingsPage, CarProfileSettingsPageViewModel>();

            // Obd
            containerRegistry.RegisterForNavigation<PresentationPage, PresentationPageViewModel>();
            // The OBD step pages are registered one by one, and any order between them is left to
            // the view models that navigate.
            containerRegistry.RegisterForNavigation<StepOnePage, StepOnePageViewModel>();
            containerRegistry.RegisterForNavigation<FirstCheckDonePage, FirstCheckDonePageViewModel>();
            containerRegistry.RegisterForNavigation<StepTwoPage, StepTwoPageViewModel>();
            containerRegistry.RegisterForNavigation<StepThreePage, StepThreePageViewModel>();
            containerRegistry.RegisterForNavigation<ObdSupportPage, ObdSupportPageViewModel>();
            containerRegistry.RegisterForNavigation<ErrorDetectionPage, ErrorDetectionPageViewModel>();

            //Smart Learning
            containerRegistry.RegisterForNavigation<ThrottleCalibrationPage, ThrottleCalibrationPageViewModel>();
            // Calibration comes in pairs: a page to capture the min or max signal and a page to
            // confirm it.
            containerRegistry.RegisterForNavigation<MinSignalCalibrationPage, MinSignalCalibrationPageViewModel>();
            containerRegistry.RegisterForNavigation<MinSignalCalibratedPage, MinSignalCalibratedPageViewModel>();
            containerRegistry.RegisterForNavigation<MaxSignalCalibrationPage, MaxSignalCalibrationPageViewModel>();
            containerRegistry.RegisterForNavigation<MaxSignalCalibratedPage, MaxSignalCalibratedPageViewModel>();

            // TEST 
            containerRegistry.RegisterForNavigation<TestNavigationPage, TestNavigationPageViewModel>();
        }

        /// <summary>
        /// Maps dialog interfaces to concrete types, and several popup views share
        /// ICustomPopupDialogView under distinct names.
        /// </summary>
        private void InitializeDialogServices(IContainerRegistry containerRegistry)
        {
            // Registered as a singleton, so every resolve returns the same
            // GeneralPopupDialogViewModel and its state carries over between popups; the other
            // registrations here produce a new instance on each resolve.
            containerRegistry.RegisterSingleton<IGeneralPopupDialogViewModel, GeneralPopupDialogViewModel>();
            containerRegistry.Register<ICustomPopupDialogViewModel, CustomPopupDialogViewModel>();
            containerRegistry.Register<ILoadingDialogView, LoadingDialogPage>();
            // Named registrations let callers pick a specific ICustomPopupDialogView by string, so
            // these keys must match what the dialog code asks for.
            containerRegistry.Register<ICustomPopupDialogView, ErrorCheckingPopup>("ErrorCheckingPopup");
            containerRegistry.Register<ICustomPopupDialogView, WarningPopup>("WarningPopup");
            containerRegistry.Register<ICustomPopupDialogView, InternetConnectionPopup>("InternetConnectionPopup");
            containerRegistry.Register<ICustomPopupDialogView, CheckPopup>("CheckPopup");
            containerRegistry.Register<ICustomPopupDialogView, ErrorInformationPopup>("ErrorInformationPopup");

            containerRegistry.Register<IGeneralPopupDialogView, GeneralPopupDialogPage>();

            // Each ready page is paired with its own view-model interface, registered next to the
            // view that uses it.
            containerRegistry.Register<IInstallationReadyPageViewModel, InstallationReadyPageViewModel>();
            containerRegistry.Register<ICustomPopupDialogView, InstallationReadyPage>("InstallationReadyPage");
            containerRegistry.Register<IConnectionReadyPageViewModel, ConnectionReadyPageViewModel>();
            containerRegistry.Register<ICustomPopupDialogView, ConnectionReadyPage>("ConnectionReadyPage");

            containerRegistry.Register<IDialogService, DialogService>();

            // Progress dialogs follow the same pattern of view model, view and service registered
            // together.
            containerRegistry.Register<IProgressDialogViewModel, ProgressDialogViewModel>();
            containerRegistry.Register<IProgressDialogView, ProgressDialogPage>();
            containerRegistry.Register<IProgressDialogService, ProgressDialogService>();
        }
    }
}

/*
 * Registers this module's pages, popups and dialog services with the Prism container so that they
 * can be resolved and navigated to by name. Prism calls RegisterTypes, which first adds the popup
 * navigation service and the dialog-related types, then pairs each page with its view model for
 * navigation. OnInitialized does nothing afterwards, and no state is kept between the two calls.
 */
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.TuningPro;
using Prism.Ioc;
using Prism.Modularity;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms.Gui;
using Prism.Plugin.Popups;

namespace TorlaNor.Views.TuningPro
{
    public class TuningProViewsModule : IModule
    {
        /// <summary>
        /// Left empty because all of this module's work happens in RegisterTypes, so nothing runs
        /// after the container is built.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Needed so that popup pages such as CarProfilesNewProductPopup, registered below, can
            // be shown through Prism's popup navigation.
            containerRegistry.RegisterPopupNavigationService();
            InitializeDialogServices(containerRegistry);
            // Without an explicit name, Prism uses each view's type name as its navigation key, so
            // navigating to "LoadingPage" creates LoadingPage bound to LoadingPageViewModel.
            containerRegistry.RegisterForNavigation<LoadingPage, LoadingPageViewModel>();
            containerRegistry.RegisterForNavigation<MasterPage, MasterPageViewModel>();
            // No view model type is paired here, unlike the other entries; only the page is mapped
            // to its type-name key.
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
            containerRegistry.RegisterForNavigation<CarProfilesSelectionPage, CarProfilesSelectionPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfileSettingsPage, CarProfileSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfilesPage, CarProfilesPageViewModel>();
            containerRegistry.RegisterForNavigation<CarProfilesNewProductPopup, CarProfilesNewProductPopupDialogViewModel>();
            // Uses the same DriveSettingsPageViewModel type as DriveSettingsPage, so both
            // navigation keys get the same kind of view model.
            containerRegistry.RegisterForNavigation<RxDriveSettingsPage, DriveSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<InstallationReadyPage, InstallationReadyPageViewModel>();
            containerRegistry.RegisterForNavigation<TestNavigationPage, TestNavigationPageViewModel>();
        }

        /// <summary>
        /// Dependecy Injection of dialog services
        /// </summary>
        /// <param name="containerRegistry">View and view model registrations</param>
        private void InitializeDialogServices(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<ILoadingDialogView, LoadingDialogPage>();
            // The only singleton here: every resolution of IGeneralPopupDialogViewModel returns
            // one shared instance, while the plain Register calls give a new object on each
            // resolve.
            containerRegistry.RegisterSingleton<IGeneralPopupDialogViewModel, ViewModels.GeneralPopupDialogViewModel>();
            containerRegistry.Register<ICustomPopupDialogViewModel, ViewModels.CustomPopupDialogViewModel>();
            containerRegistry.Register<IConnectionReadyPageViewModel, ConnectionReadyPageViewModel>();
            // A named registration, so it is found only when ICustomPopupDialogView is resolved
            // with the name "ConnectionReadyPage".
            containerRegistry.Register<ICustomPopupDialogView, ConnectionReadyPage>("ConnectionReadyPage");
            containerRegistry.Register<IGeneralPopupDialogView, GeneralPopupDialogPage>();
            containerRegistry.Register<IDialogService, DialogService>();
            containerRegistry.Register<IProgressDialogViewModel, ProgressDialogViewModel>();
            containerRegistry.Register<IProgressDialogView, ProgressDialogPage>();
            containerRegistry.Register<IProgressDialogService, ProgressDialogService>();
        }
    }
}

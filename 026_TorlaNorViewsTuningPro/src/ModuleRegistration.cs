using TorlaNor.Abstractions.Gui;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using TorlaNor.Views.Plus;

namespace TorlaNor.Views.TuningPro;

public static class ModuleRegistration
{
    public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
    {
        // Transient pages are built anew on each resolve, so they carry no state between visits.
        // Singleton pages keep their state for the app's lifetime.
        mauiAppBuilder.Services.AddTransient<LoadingPage>();

        mauiAppBuilder.Services.AddSingleton<DriveSettingsPage>();

        mauiAppBuilder.Services.AddSingleton<MessagePage>();

        // Keys come from the enum's ToString(), so renaming a ModalNavigationRoutes member changes
        // the key that lookups must use.
        mauiAppBuilder.Services.AddKeyedSingleton<SimpleBasePopupPage, SerialNumberInfoPage>(ModalNavigationRoutes.SerialNumberInfoRoute.ToString());

        mauiAppBuilder.Services.AddKeyedSingleton<SimpleBasePopupPage, TroubleshootingInfoPage>(ModalNavigationRoutes.TroubleshootingInfoRoute.ToString());

        mauiAppBuilder.Services.AddKeyedSingleton<SimpleBasePopupPage, CarProfilesNewProductPopup>(ModalNavigationRoutes.CarProfileNewProductRoute.ToString());

        mauiAppBuilder.Services.AddSingleton<AddFirstProductPage>();

        mauiAppBuilder.Services.AddSingleton<SupportPage>();

        mauiAppBuilder.Services.AddSingleton<FineTunePage>();

        mauiAppBuilder.Services.AddSingleton<EnterSerialPage>();

        mauiAppBuilder.Services.AddSingleton<ScanBarCodePage>();

        mauiAppBuilder.Services.AddSingleton<EngineCodesPage>();

        mauiAppBuilder.Services.AddTransient<SmartSettingsPage>();

        mauiAppBuilder.Services.AddSingleton<InstallationReadyPage>();

        mauiAppBuilder.Services.AddSingleton<ConnectionReadyPage>();

        mauiAppBuilder.Services.AddSingleton<CarProfilesSelectionPage>();

        mauiAppBuilder.Services.AddTransient<SmartCarProfileSettingsPage>();

        mauiAppBuilder.Services.AddSingleton<RxCarProfileSettingsPage>();

        mauiAppBuilder.Services.AddSingleton<CarProfilesPage>();

        mauiAppBuilder.Services.AddSingleton<RxDriveSettingsPage>();

        // Dialog views and their view models are registered as singletons, so each dialog shares
        // one view model across every showing.
        RegisterDialogServices(mauiAppBuilder.Services);

        return mauiAppBuilder;
    }

    private static void RegisterDialogServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IGeneralPopupDialogViewModel, GeneralPopupDialogViewModel>();
        serviceCollection.AddSingleton<ICustomPopupDialogViewModel, CustomPopupDialogViewModel>();
        serviceCollection.AddSingleton<IMessagePageViewModel, MessagePageViewModel>();
        // This registration is separate from the MessagePage one above, so resolving
        // IMessagePageView and resolving MessagePage yield two different instances.
        serviceCollection.AddSingleton<IMessagePageView, MessagePage>();
        serviceCollection.AddSingleton<ILoadingDialogView, LoadingDialogPage>();
        serviceCollection.AddSingleton<IGeneralPopupDialogView, GeneralPopupDialogPage>();
        serviceCollection.AddSingleton<IInstallationReadyPageViewModel, InstallationReadyPageViewModel>();
        // The key is a plain string that callers must match exactly. This instance is also
        // distinct from the InstallationReadyPage singleton resolved by its concrete type.
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, InstallationReadyPage>("InstallationReadyPage");
        serviceCollection.AddSingleton<IConnectionReadyPageViewModel, ConnectionReadyPageViewModel>();
        // This key must match the caller's string exactly, and the instance is distinct from the
        // ConnectionReadyPage singleton registered by concrete type.
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, ConnectionReadyPage>("ConnectionReadyPage");
        serviceCollection.AddSingleton<IDialogService, DialogService>();
        serviceCollection.AddSingleton<IProgressDialogViewModel, ProgressDialogViewModel>();
        serviceCollection.AddSingleton<IProgressDialogView, ProgressDialogPage>();
    }
}

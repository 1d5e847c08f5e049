/*
 * Extends the MAUI builder to register the view models with dependency injection, and returns the
 * builder so registrations can be chained. Two page view models are transient, so every resolution
 * builds a new instance. All the others are singletons, so any state they hold persists for the
 * app's lifetime and is shared by every consumer. Two page interfaces forward to their concrete
 * singletons, while the progress dialog is bound directly to its interface.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using TorlaNor.Abstractions.Gui;
using TorlaNor.ViewModels.Obd;
using TorlaNor.ViewModels.SmartLearning;

namespace TorlaNor.ViewModels;

public static class ModuleRegistration {
    public static MauiAppBuilder RegisterTypes(this MauiAppBuilder mauiAppBuilder) {
        // Transient: a fresh instance per resolution, so nothing set on one page instance carries
        // over to the next.
        mauiAppBuilder.Services.AddTransient<SmartCarProfileSettingsPageViewModel>();
        mauiAppBuilder.Services.AddTransient<DriveSettingsPageViewModel>();


        mauiAppBuilder.Services.AddSingleton<AppShellViewModel>();

        // As a singleton, the same startup routing instance and its injected services are reused
        // each time the loading page resolves it.
        mauiAppBuilder.Services.AddSingleton<LoadingPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<MessagePageViewModel>();

        mauiAppBuilder.Services.AddSingleton<SerialNumberInfoPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<TroubleshootingInfoPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<AddFirstProductPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<SupportPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<FineTunePageViewModel>();

        mauiAppBuilder.Services.AddSingleton<EnterSerialPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<ScanBarCodePageViewModel>();

        mauiAppBuilder.Services.AddSingleton<SmartSettingsPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<EngineCodesPageViewModel>();

        mauiAppBuilder.Services.AddSingleton<InstallationReadyPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<ConnectionReadyPageViewModel>();

        mauiAppBuilder.Services.AddSingleton<CarProfilesSelectionPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<CarProfilesPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<CarProfilesNewProductPopupViewModel>();

        mauiAppBuilder.Services.AddSingleton<PresentationPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<StepOnePageViewModel>();
        mauiAppBuilder.Services.AddSingleton<FirstCheckDonePageViewModel>();
        mauiAppBuilder.Services.AddSingleton<StepTwoPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<StepThreePageViewModel>();
        mauiAppBuilder.Services.AddSingleton<ObdSupportPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<ErrorDetectionPageViewModel>();

        mauiAppBuilder.Services.AddSingleton<ThrottleCalibrationPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<MinSignalCalibrationPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<MinSignalCalibratedPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<MaxSignalCalibrationPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<MaxSignalCalibratedPageViewModel>();
        mauiAppBuilder.Services.AddSingleton<ConnectControllerToXlrPageViewModel>();

        mauiAppBuilder.Services.AddSingleton<TestNavigationPageViewModel>();

        // One shared instance serves every caller, so a second GetResponseAsync call replaces the
        // task the first caller is awaiting.
        mauiAppBuilder.Services.AddSingleton<GeneralPopupDialogViewModel>();
        // InstallationReadyPageViewModel derives from this type but has its own registration, so
        // it is a separate instance from this one.
        mauiAppBuilder.Services.AddSingleton<CustomPopupDialogViewModel>();
        // The interfaces resolve to the same singleton instances as their concrete types, so state
        // set through one is seen through the other.
        mauiAppBuilder.Services.AddSingleton<IInstallationReadyPageViewModel>(sp => sp.GetRequiredService<InstallationReadyPageViewModel>());
        mauiAppBuilder.Services.AddSingleton<IConnectionReadyPageViewModel>(sp => sp.GetRequiredService<ConnectionReadyPageViewModel>());
        // This registration exposes the progress dialog only through its interface. The concrete
        // ProgressDialogViewModel type is not registered here.
        mauiAppBuilder.Services.AddSingleton<IProgressDialogViewModel, ProgressDialogViewModel>();

        // Returning the builder lets the caller chain further registrations.
        return mauiAppBuilder;
    }
}

/*
 * Registers the TuningPro page and dialog view models with the MAUI dependency container and
 * returns the builder so the call can be chained during app setup. Two settings page models are
 * transient, so each resolution gets a fresh instance. Every other type is a singleton that lives
 * for the app's lifetime and keeps its state between visits, which is why pages such as the
 * fine-tune page rebind their data on navigation. At the end, three interfaces are mapped so
 * consumers can depend on them instead of on concrete types.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using System.Diagnostics.CodeAnalysis;
using TorlaNor.Abstractions.Gui;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.Obd;
using TorlaNor.ViewModels.SmartLearning;

#nullable disable
namespace TorlaNor.ViewModels.TuningPro
{
    public static class ModuleRegistration
    {

        public static MauiAppBuilder RegisterTypes(
                    this MauiAppBuilder mauiAppBuilder)
        {
            // Transient: each resolution of this page model creates a new object, so no values
            // carry over from an earlier visit.
            mauiAppBuilder.Services.AddTransient<SmartCarProfileSettingsPageViewModel>();
            mauiAppBuilder.Services.AddTransient<DriveSettingsPageViewModel>();
            // Singletons are created on first resolution, not here, and are then shared by every
            // consumer that asks for the same type.
            mauiAppBuilder.Services.AddSingleton<AppShellViewModel>();
            mauiAppBuilder.Services.AddSingleton<LoadingPageViewModel>();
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
            mauiAppBuilder.Services.AddSingleton<CarProfilesNewProductPopupDialogViewModel>();
            mauiAppBuilder.Services.AddSingleton<ConnectControllerToXlrPageViewModel>();
            // The OBD check and the throttle calibration, which registration and start-up open.
            mauiAppBuilder.Services.AddSingleton<PresentationPageViewModel>();
            // The OBD check steps are separate singletons, so state set on one step page survives
            // while the user moves back and forth between steps.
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
            mauiAppBuilder.Services.AddSingleton<TestNavigationPageViewModel>();
            mauiAppBuilder.Services.AddSingleton<GeneralPopupDialogViewModel>();
            mauiAppBuilder.Services.AddSingleton<CustomPopupDialogViewModel>();

            // The interfaces resolve to the same singleton instances as their concrete types, so
            // state set through one is seen through the other.
            mauiAppBuilder.Services.AddSingleton<IInstallationReadyPageViewModel>(sp => sp.GetRequiredService<InstallationReadyPageViewModel>());
            mauiAppBuilder.Services.AddSingleton<IConnectionReadyPageViewModel>(sp => sp.GetRequiredService<ConnectionReadyPageViewModel>());
            // Unlike the two forwarding registrations above, this maps the interface straight to
            // its implementation, so the container creates and keeps that instance under the
            // interface registration alone.
            mauiAppBuilder.Services.AddSingleton<IProgressDialogViewModel, ProgressDialogViewModel>();

            return mauiAppBuilder;
        }
    }
}

/*
 * Registers the module's pages, popups and dialog parts with the MAUI dependency injection
 * container through one extension method on MauiAppBuilder. It returns the builder so startup
 * calls can chain. Plain pages are registered by their own type, popups under a string key taken
 * from a modal route, and dialog views and view models behind interfaces. Two generic helpers
 * build the OBD and calibration pages with a parameterless constructor and set their
 * BindingContext to a view model resolved from the same container. Those view models must
 * therefore be resolvable when a page is first requested.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using Mopups.Pages;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.Obd;
using TorlaNor.ViewModels.SmartLearning;
using TorlaNor.Views.Plus;
using TorlaNor.Views.Plus.Obd;
using TorlaNor.Views.Plus.SmartLearning;

namespace TorlaNor.Views.TuningPro;

public static class ModuleRegistration
{
    /// <summary>
    /// Singleton entries keep one page instance, with whatever state it holds, for the container's
    /// lifetime. Transient entries hand out a fresh page on every resolve.
    /// </summary>
    public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<LoadingPage>();

        mauiAppBuilder.Services.AddSingleton<DriveSettingsPage>();

        mauiAppBuilder.Services.AddSingleton<MessagePage>();

        // The key is the route's ToString() result and the service type is SimpleBasePopupPage. A
        // lookup must use both of these to get this page.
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

        // The OBD check's pages, opened by their shell routes; transient, as a repeated error
        // check opens the error detection page over itself.
        AddPage<PresentationPage, PresentationPageViewModel>(mauiAppBuilder.Services);
        AddPage<StepOnePage, StepOnePageViewModel>(mauiAppBuilder.Services);
        AddPage<FirstCheckDonePage, FirstCheckDonePageViewModel>(mauiAppBuilder.Services);
        AddPage<StepTwoPage, StepTwoPageViewModel>(mauiAppBuilder.Services);
        AddPage<StepThreePage, StepThreePageViewModel>(mauiAppBuilder.Services);
        AddPage<ObdSupportPage, ObdSupportPageViewModel>(mauiAppBuilder.Services);
        AddPage<ErrorDetectionPage, ErrorDetectionPageViewModel>(mauiAppBuilder.Services);

        // The throttle calibration popups and the controller popup it ends in, under their modal routes.
        AddPopup<ThrottleCalibrationPage, ThrottleCalibrationPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.ThrottleCalibrationRoute);
        AddPopup<MinSignalCalibrationPage, MinSignalCalibrationPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.MinSignalCalibrationRoute);
        AddPopup<MinSignalCalibratedPage, MinSignalCalibratedPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.MinSignalCalibratedRoute);
        AddPopup<MaxSignalCalibrationPage, MaxSignalCalibrationPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.MaxSignalCalibrationRoute);
        AddPopup<MaxSignalCalibratedPage, MaxSignalCalibratedPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.MaxSignalCalibratedRoute);
        AddPopup<ConnectControllerToXlrPage, ConnectControllerToXlrPageViewModel>(mauiAppBuilder.Services, ModalNavigationRoutes.ConnectControllerToXlrRoute);

        // The container resolves lazily after the builder is built, so registering these after the
        // pages does not change what the pages receive.
        RegisterDialogServices(mauiAppBuilder.Services);

        return mauiAppBuilder;
    }

    /// <summary>
    /// Each resolve builds a new page and asks the container for TViewModel. Whether pages share
    /// that view model depends on the view model's own registration. GetRequiredService throws if
    /// TViewModel cannot be resolved.
    /// </summary>
    private static void AddPage<TPage, TViewModel>(IServiceCollection serviceCollection) where TPage : Page, new() =>
        serviceCollection.AddTransient(x => new TPage { BindingContext = x.GetRequiredService<TViewModel>() });

    /// <summary>
    /// These popups are keyed under the PopupPage service type, not SimpleBasePopupPage. They are
    /// found only by asking for PopupPage with the route string. Being singletons, the factory runs
    /// on first resolve, so the view model is bound once, and the key argument it receives is
    /// ignored.
    /// </summary>
    private static void AddPopup<TPage, TViewModel>(IServiceCollection serviceCollection, ModalRouteInfo route) where TPage : PopupPage, new() =>
        serviceCollection.AddKeyedSingleton<PopupPage>(route.ToString(), (x, _) => new TPage { BindingContext = x.GetRequiredService<TViewModel>() });

    /// <summary>
    /// Binds interfaces to concrete dialog views and view models as singletons. Every resolve of
    /// one of these interfaces returns the same shared instance.
    /// </summary>
    private static void RegisterDialogServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IGeneralPopupDialogViewModel, GeneralPopupDialogViewModel>();
        serviceCollection.AddSingleton<ICustomPopupDialogViewModel, CustomPopupDialogViewModel>();
        serviceCollection.AddSingleton<IMessagePageViewModel, MessagePageViewModel>();
        serviceCollection.AddSingleton<IMessagePageView, MessagePage>();
        serviceCollection.AddSingleton<ILoadingDialogView, LoadingDialogPage>();
        serviceCollection.AddSingleton<IGeneralPopupDialogView, GeneralPopupDialogPage>();
        serviceCollection.AddSingleton<IInstallationReadyPageViewModel, InstallationReadyPageViewModel>();
        // This key is a literal string rather than a route, so the resolving code must pass
        // exactly this text with ICustomPopupDialogView as the service type.
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, InstallationReadyPage>("InstallationReadyPage");
        serviceCollection.AddSingleton<IConnectionReadyPageViewModel, ConnectionReadyPageViewModel>();
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, ConnectionReadyPage>("ConnectionReadyPage");
        // The OBD check's popups, under the keys its view models ask the dialog service for.
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, ErrorInformationPopup>(ObdPopupPages.ErrorInformationPopup);
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, WarningPopup>(ObdPopupPages.WarningPopup);
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, CheckPopup>(ObdPopupPages.CheckPopup);
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, ErrorCheckingPopup>(ObdPopupPages.ErrorCheckingPopup);
        serviceCollection.AddKeyedSingleton<ICustomPopupDialogView, InternetConnectionPopup>(ObdPopupPages.InternetConnectionPopup);
        serviceCollection.AddSingleton<IDialogService, DialogService>();
        serviceCollection.AddSingleton<IProgressDialogViewModel, ProgressDialogViewModel>();
        serviceCollection.AddSingleton<IProgressDialogView, ProgressDialogPage>();
    }
}

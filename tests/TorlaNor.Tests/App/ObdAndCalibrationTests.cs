using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.Obd;
using TorlaNor.ViewModels.SmartLearning;
using TorlaNor.Views.Plus.Obd;
using TorlaNor.Views.Plus.SmartLearning;
using AppResources = TorlaNor.Localization.TuningPro.LocalizationResources.AppResources;

namespace TorlaNor.Tests.App;

/// <summary>
/// The OBD check, which the start resumes, and the throttle calibration of a smart XLR with a
/// controller, from the app's start. No OBD dongle or module is on the radio here, and TuningPro's own
/// registration (TorlaNor.ViewModels.TuningPro) enters neither flow: the other ways in are the calls that lead there.
/// </summary>
[Collection("MauiMainLoop")]
public class ObdAndCalibrationTests
{
    const string Presentation = "//EnterSerialPage/PresentationPage";

    public ObdAndCalibrationTests() => MainLoop.Settle();

    [Fact]
    public void ObdCheck_InterruptedAfterItsFirstCheck_ResumesAtStepTwoOnStart() => MainLoop.Run(async () =>
    {
        // The cache FirstCheckDonePageViewModel writes once the first check has read the car.
        using var app = new AppStart(data => File.WriteAllText(Path.Combine(data, "obd-flow-cache.json"),
            """{"SerialNumber":"6230000000001","ObdErrorStorage":{"PermanentErrors":[],"PendingErrors":["P0100"],"NoOfErrors":1}}"""));
        await app.At<StepTwoPageViewModel>(Presentation + "/StepOnePage/StepTwoPage");
        Assert.Equal("6230000000001", app.Get<TorlaNor.Abstractions.Session.IUserSession>().EnteredSerialNumber);
    });

    [Fact]
    public void ObdCheck_EachPageAndPopupOpensWithItsViewModel_FromTheCallThatLeadsThere() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await app.At<EnterSerialPageViewModel>("//EnterSerialPage");
        // The shared serial entry's (TorlaNor.ViewModels) NavigateToObdAsync, for a tuning module in an OBD car.
        var navigation = app.Get<INavigationService>();
        await navigation.NavigateToAsync(NavigationRootRoutes.ObdPresentationRoute, new Dictionary<string, object> { { NavigationParameterKeys.Url, "example.org/manual" } });
        AppStart.Tap((await app.At<PresentationPageViewModel>(Presentation)).NextStepCommand);
        await app.At<StepOnePageViewModel>(Presentation + "/StepOnePage");

        // The pages the dongle's answers lead to, opened by the calls that lead there.
        await navigation.NavigateToAsync(NavigationRoutes.ObdFirstCheckDoneRoute);
        var firstCheckDone = await app.At<FirstCheckDonePageViewModel>(Presentation + "/StepOnePage/FirstCheckDonePage");
        Assert.Equal(AppResources.FirstCheckDoneMessage, firstCheckDone.Message);
        AppStart.Tap(firstCheckDone.GoToNextStepCommand);
        AppStart.Tap((await app.At<StepTwoPageViewModel>(Presentation + "/StepOnePage/FirstCheckDonePage/StepTwoPage")).NextStepCommand);
        await app.At<StepThreePageViewModel>(Presentation + "/StepOnePage/FirstCheckDonePage/StepTwoPage/StepThreePage");

        await navigation.NavigateToAsync(NavigationRoutes.ObdErrorDetectionRoute, new Dictionary<string, object> { { NavigationParameterKeys.NoOfErrorsDetected, 2 } });
        var errors = await app.At<ErrorDetectionPageViewModel>(Presentation + "/StepOnePage/FirstCheckDonePage/StepTwoPage/StepThreePage/ErrorDetectionPage");
        Assert.Equal("2", errors.NoOfErrorsDetected);
        AppStart.Tap(errors.ShowErrorInfoCommand);
        await app.Popup<ErrorInformationPopup>();
        await app.Message();
        AppStart.Tap(errors.GoToObdSupportPageCommand);
        await app.At<ObdSupportPageViewModel>(Presentation + "/StepOnePage/FirstCheckDonePage/StepTwoPage/StepThreePage/ErrorDetectionPage/ObdSupportPage");

        // The popups the check's view models ask the dialog service for by key.
        var dialogs = app.Get<IDialogService>();
        _ = dialogs.DisplayCustomMessage(ObdPopupPages.WarningPopup, AppResources.CommunicationFailWithObdTitle, AppResources.CommunicationFailWithObdMessage, AppResources.TryAgainButton);
        await app.Popup<WarningPopup>();
        Assert.Contains(AppResources.CommunicationFailWithObdMessage, await app.Message());
        foreach (var key in new[] { ObdPopupPages.InternetConnectionPopup, ObdPopupPages.ErrorCheckingPopup, ObdPopupPages.CheckPopup })
        {
            var answer = dialogs.DisplayCustomConfirmationMessage(key, AppResources.CommunicationFailWithObdTitle, AppResources.CommunicationFailWithObdMessage);
            Assert.Equal(key, (await app.Popup<TorlaNor.Common.Maui.Gui.CustomPopupPage>()).GetType().Name);
            AppStart.Tap(((ICustomPopupDialogView)app.Popups[^1]).ViewModel.ClosePopUpCommand);
            Assert.False(await answer);
        }
    });

    [Fact]
    public void ThrottleCalibration_FromSmartSettings_StepsThroughItsPopupsToTheControllerPopup() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await app.At<EnterSerialPageViewModel>("//EnterSerialPage");
        Assert.True(await app.Get<ICarProfilesRepository>().AddCarProfileAsync(new CarProfileV6
            { ProfileName = "Smart", IsDefault = true, Products = [new() { DeviceType = "xlr", SerialNumber = "1052927123456", HasController = true }] }));
        await app.TapMenu("settingsmenu");
        var settings = await app.At<SmartSettingsPageViewModel>("//SmartSettingsPage");

        Task<T> Popup<T>() where T : class => AppStart.Until(() => app.Popups.LastOrDefault()?.BindingContext as T);
        // Smart settings' calibration command (TuningPro's settings view shows no button for it).
        AppStart.Tap(settings.ThrottleCalibrationCommand);
        AppStart.Tap((await Popup<ThrottleCalibrationPageViewModel>()).StartCalibrationCommand);
        // No XLR answers: the page's own message asks to repeat.
        AppStart.Tap((await Popup<MinSignalCalibrationPageViewModel>()).CalibrateMinimumCommand);
        Assert.Contains(AppResources.LearningFailedRepeatText, await app.Message());

        // The steps a calibrating XLR leads to, opened by the calls that lead there.
        var navigation = app.Get<INavigationService>();
        await navigation.NavigateToAsync(ModalNavigationRoutes.MinSignalCalibratedRoute, null, true);
        AppStart.Tap((await Popup<MinSignalCalibratedPageViewModel>()).CalibrateMaximumCommand);
        AppStart.Tap((await Popup<MaxSignalCalibrationPageViewModel>()).CalibrateMaximumCommand);
        Assert.Contains(AppResources.LearningFailedRepeatText, await app.Message());
        await navigation.NavigateToAsync(ModalNavigationRoutes.MaxSignalCalibratedRoute);
        AppStart.Tap((await Popup<MaxSignalCalibratedPageViewModel>()).FinishCalibrationCommand);

        // The profile's XLR has a controller: connecting it finds none, skipping goes to driving.
        var controller = await Popup<ConnectControllerToXlrPageViewModel>();
        Assert.IsType<ConnectControllerToXlrPage>(app.Popups[^1]);
        AppStart.Tap(controller.ConnectToControllerCommand);
        await app.Popup<TorlaNor.Views.TuningPro.GeneralPopupDialogPage>();
        Assert.Contains(AppResources.ConnectToControllerFailedTextRepeatText, await app.Message());
        AppStart.Tap(controller.DontConnectToControllerCommand);
        await app.At<global::TorlaNor.ViewModels.TuningPro.DriveSettingsPageViewModel>("//DriveSettingsPage");
        await AppStart.Until(() => app.Popups.Count == 0);
    });
}

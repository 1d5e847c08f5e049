/*
 * Drives the app's user tasks end to end through the view models, pages and popups they bind, one
 * test per task. Each test builds a fresh AppStart inside MainLoop.Run, reaches a page with app.At
 * on its shell route, acts by tapping bound commands or setting control properties, and then polls
 * with AppStart.Until. Polling is used because navigation, busy flags and list loads finish
 * asynchronously. Helpers either store a profile straight into the repository or walk demo mode to
 * a drive page set to race, so later steps start from a known garage. A test that swaps the static
 * DeviceInfo restores it in a finally block so later tests still see Android.
 */
using System.Reflection;
using Android.Bluetooth;
using Android.Content;
using Microsoft.Maui.Devices;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Security;
using TorlaNor.Common;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;
using TorlaNor.Data.BackendClient.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.ViewModels.TuningPro;
using TorlaNor.Views.TuningPro;
using TorlaNor.Views.TuningPro.Controls;
using AppResources = TorlaNor.Localization.TuningPro.LocalizationResources.AppResources;
using Base = TorlaNor.ViewModels;

namespace TorlaNor.Tests.App;

/// <summary>Each job of the app from its start, driven through what its pages bind.</summary>
[Collection("MauiMainLoop")]
public class AppJobsTests
{
    /// <summary>
    /// xUnit builds a new instance of this class for every Fact, so Settle runs ahead of each
    /// test's MainLoop.Run.
    /// </summary>
    public AppJobsTests() => MainLoop.Settle();

    /// <summary>
    /// Serial entry is where a start with no stored profile lands, so this both waits for startup
    /// and confirms that a flow has returned to serial entry.
    /// </summary>
    static Task<Base.EnterSerialPageViewModel> Started(AppStart app) => app.At<Base.EnterSerialPageViewModel>("//EnterSerialPage");

    /// <summary>A stored profile with a tuning product, as a registration leaves it.</summary>
    static async Task AddProfile(AppStart app, string name, RegisteredProductV6 product = null) =>
        Assert.True(await app.Get<ICarProfilesRepository>().AddCarProfileAsync(new CarProfileV6
            { ProfileName = name, IsDefault = true, Products = [product ?? new() { DeviceType = "tuning", SerialNumber = $"{name}-1" }] }));

    /// <summary>Demo mode switched on from the menu and its first profile chosen: its drive page, set from sport to race.</summary>
    static async Task<DriveSettingsPageViewModel> DemoDriveInRaceMode(AppStart app)
    {
        // Demo mode comes from the menu, so the app must first have finished starting.
        await Started(app);
        await app.TapMenu("demo");
        var selection = await app.At<Base.CarProfilesSelectionPageViewModel>("//CarProfilesSelectionPage");
        // Until yields the first profile only once the list has filled; tapping earlier would hand
        // the command null.
        AppStart.Tap(selection.CarProfileSelectedCommand, await AppStart.Until(() => selection.RegisteredCarProfiles.FirstOrDefault()));
        var drive = await app.At<DriveSettingsPageViewModel>("//DriveSettingsPage");
        // Sport is awaited as the loaded starting mode, so the race check below proves the change
        // rather than a leftover value.
        await AppStart.Until(() => !drive.IsBusy && drive.CurrentDriveMode == DriveMode.Sport);
        AppStart.Tap(drive.ChangeDriveModeCommand, DriveMode.Race);
        await AppStart.Until(() => !drive.IsBusy && drive.CurrentDriveMode == DriveMode.Race);
        // The drive page is returned idle and in Race mode; callers rely on Race being its last
        // mode.
        return drive;
    }

    [Fact]
    public void Start_WithAnEmptyDatabase_OpensSerialEntry() => MainLoop.Run(async () =>
    {
        // LoadingPageViewModel sends a garage without a profile to serial entry (to the scanner
        // where the camera is allowed).
        using var app = new AppStart();
        // A fresh AppStart with nothing stored must settle on serial entry.
        await Started(app);
        // The title is compared with the localized resource, so the check holds in any app
        // language.
        Assert.Equal(AppResources.SerialNumber, app.Page.Title);
    });

    [Fact]
    public void AddFirstProduct_InfoShopAndAddChip() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        await app.TapMenu(AppResources.ProfilesMenuItem);
        // With no profile stored, the profiles menu item opens the add-first-product page instead
        // of the profile list.
        var page = await app.At<AddFirstProductPageViewModel>("//AddFirstProductPage");

        // The info message must mention ManageSerialInfo; the popup stack is then waited empty, so
        // the next tap happens with no popup open.
        AppStart.Tap(page.InfoCommand);
        Assert.Contains(AppResources.ManageSerialInfo, await app.Message());
        await AppStart.Until(() => app.Popups.Count == 0);
        AppStart.Tap(page.GoToShopCommand);
        // The shop command goes through the launcher, which records each request; the last one
        // must open the WebPage resource as an http address.
        Assert.Equal($"open http://{AppResources.WebPage}/", await AppStart.Until(() => app.Launcher.Requests.LastOrDefault()));
        // Adding a chip leads back to serial entry.
        AppStart.Tap(page.AddChipCommand);
        await Started(app);
    });

    [Fact]
    public void EnterSerial_EmptyInvalidAndValidSerials_FlashlightAndInfo() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        var page = await Started(app);
        // Next types a serial into the named Entry, taps Next and returns the message the page
        // shows in answer.
        async Task<string> Next(string serial)
        {
            app.Page.FindByName<Entry>("SerialNumberEntry").Text = serial;
            AppStart.Tap(page.NextCommand);
            return await app.Message();
        }
        // An empty serial is rejected before any format check.
        Assert.Contains(AppResources.SerialNumberMandatoryLabel, await Next(""));
        Assert.Contains(AppResources.WrongSerialNumberDescription, await Next("9990000000000"));
        // On the Android device MAUI's Permissions can't be answered off a phone: the page says so.
        Assert.Contains(AppResources.ErrorLocPermissionGranted, await Next("1010927123456"));
        // Reported as another platform, the page skips its Android-only permission step and scans.
        var setCurrent = typeof(DeviceInfo).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!;
        // The Android device info is kept so the finally block can put it back.
        var android = DeviceInfo.Current;
        // The non-public static SetCurrent is invoked with OtherPlatform, which wraps the real
        // info and changes only Platform.
        setCurrent.Invoke(null, [new OtherPlatform(android)]);
        try
        {
            // Past the permission step the page scans, and the adapter's scan finds no device, so
            // connecting fails.
            Assert.Contains(AppResources.ConnectionFailed, await Next("1010927123456"));
        }
        finally
        {
            // This is restored in finally, so a failed assertion cannot leave later tests seeing
            // another platform.
            setCurrent.Invoke(null, [android]);
        }

        AppStart.Tap(page.SwitchFlashlightCommand);
        // FlashlightOn is polled because the toggle completes asynchronously.
        Assert.True(await AppStart.Until(() => page.FlashlightOn));
        AppStart.Tap(page.ScanBarCodeCommand);
        // Scanning a bar code without camera permission answers with a message instead of opening
        // the scanner.
        Assert.Contains(AppResources.CameraMustGranted, await app.Message());
    });

    [Fact]
    public void ScanBarCode_OpensWithTheCamera_AndTypingInsteadGoesToSerialEntry() => MainLoop.Run(async () =>
    {
        // The route the app opens once the camera is allowed.
        using var app = new AppStart();
        await Started(app);
        // The scanner route is opened directly, as the app does once the camera is allowed.
        await app.Shell.GoToAsync(NavigationRootRoutes.ScanBarCodeRoute.ToString());
        // The route sits under EnterSerialPage, so going back from it lands on serial entry.
        var scan = await app.At<Base.ScanBarCodePageViewModel>("//EnterSerialPage/ScanBarCodePage");
        // The page is scanning as soon as it opens.
        Assert.True(scan.IsScanning);
        AppStart.Tap(scan.GoToEnterSerialNumberCommand);
        await Started(app);
    });

    [Fact]
    public void DemoMode_FromTheMenu_ThroughProfileDriveModeFineTuneAndSmartSettings() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        var drive = await DemoDriveInRaceMode(app);
        AppStart.Tap(drive.GoToFineTuningCommand);
        var fineTune = await app.At<FineTunePageViewModel>("//DriveSettingsPage/FineTunePage");
        // Until yields null while the page is busy, so int.Parse only sees a loaded value; if it
        // reads "3", tapping "race+" must make it "4".
        var race = int.Parse(await AppStart.Until(() => fineTune.IsBusy ? null : fineTune.RaceFineTuning));
        AppStart.Tap(fineTune.ChangeFineSettingsCommand, "race+");
        await AppStart.Until(() => !fineTune.IsBusy && fineTune.RaceFineTuning == $"{race + 1}");

        await app.TapMenu("settingsmenu");
        var settings = await app.At<Base.SmartSettingsPageViewModel>("//SmartSettingsPage");
        AppStart.Tap(settings.ClearDeviceListCommand);
        // Clearing the device list is refused in demo mode with a message.
        Assert.Contains(AppResources.NotSupportedInDemoMode, await app.Message());
    });

    [Fact]
    public void CarProfiles_AddEditAndDelete() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        // Both profiles are stored directly through the repository; AddProfile marks each as
        // default and gives each a tuning product.
        await AddProfile(app, "Golf");
        await AddProfile(app, "Audi");
        await app.TapMenu(AppResources.ProfilesMenuItem);
        var profiles = await app.At<CarProfilesPageViewModel>("//CarProfilesPage");
        // The list loads asynchronously, so the count is polled until both rows are present.
        await AppStart.Until(() => profiles.RegisteredCarProfiles.Count == 2);

        // Edit: the profile's settings, its name typed in edit mode.
        AppStart.Tap(profiles.CarProfileSelectedCommand, profiles.RegisteredCarProfiles.Single(p => p.ProfileName == "Golf"));
        var settings = await app.At<SmartCarProfileSettingsPageViewModel>("//CarProfilesPage/SmartCarProfileSettingsPage");
        await AppStart.Until(() => settings.CarProfileName == "Golf");
        // The first tap enters edit mode, which lets the name Entry be typed into; the second
        // commits the typed name.
        AppStart.Tap(settings.CarProfileEditCommand);
        app.Page.FindByName<Entry>("ProfileNameEntry").Text = "Polo";
        AppStart.Tap(settings.CarProfileEditCommand);
        await AppStart.Until(() => !settings.IsCarProfileEditable && settings.CarProfileName == "Polo");

        // Delete, confirmed.
        await app.TapMenu(AppResources.ProfilesMenuItem);
        // The view model captured earlier keeps being used, so the list page must keep the same
        // instance when reopened from the menu.
        await app.At<CarProfilesPageViewModel>("//CarProfilesPage");
        // Deletion takes the profile's Id, not the profile itself.
        AppStart.Tap(profiles.DeleteCarProfileCommand, profiles.RegisteredCarProfiles.Single(p => p.ProfileName == "Audi").Id);
        Assert.Contains(AppResources.DeleteProfileConfirmation, await app.Message());
        // The list reloads after the confirmed delete, so the count is polled with IsBusy off.
        await AppStart.Until(() => !profiles.IsBusy && profiles.RegisteredCarProfiles.Count == 1);
        // The remaining row carries the edited name, so the rename was stored and not only shown.
        Assert.Equal("Polo", profiles.RegisteredCarProfiles.Single().ProfileName);

        // Add: the new-product popup (its new-profile button needs the camera, which MAUI can't
        // grant off a phone); closing it leaves the list.
        AppStart.Tap(profiles.AddNewCarProfileCommand);
        var popup = await app.Popup<CarProfilesNewProductPopup>();
        // The popup's binding context must be its own dialog view model for CloseCommand to exist.
        var newProduct = Assert.IsType<CarProfilesNewProductPopupDialogViewModel>(popup.BindingContext);
        AppStart.Tap(newProduct.CloseCommand);
        await AppStart.Until(() => app.Popups.Count == 0);
        // Closing the popup leaves the list page where it was.
        Assert.Equal("//CarProfilesPage", app.Location);
    });

    [Fact]
    public void DriveSettings_InDemoMode_TheDeactivatedOverlaysSwitchOnPutsTheChipBackInItsLastMode() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        var drive = await DemoDriveInRaceMode(app);
        AppStart.Tap(drive.SwitchOffCommand);
        // Until yields the overlay only once deactivated mode is on and exactly one
        // DeactivatedOverlayView is in the page tree.
        var overlay = await AppStart.Until(() => drive.IsDeactivatedMode ? AppStart.Descendants<DeactivatedOverlayView>(app.Page).SingleOrDefault() : null);
        // The overlay's header must carry the page's own menu command, so the menu still opens
        // while deactivated.
        Assert.Same(drive.OpenMenuCommand, AppStart.Descendants<TopHeader>(overlay).Single().OpenMenuCommand);
        // The switch-on button is found by its image file, since the overlay holds more than one
        // ImageButton.
        AppStart.Tap(AppStart.Descendants<ImageButton>(overlay).Single(b => b.Source is FileImageSource { File: "on_off.png" }).Command);
        // Switching on returns the chip to Race, its last mode, not to the Sport it started in.
        await AppStart.Until(() => !drive.IsBusy && !drive.IsDeactivatedMode && drive.CurrentDriveMode == DriveMode.Race);
    });

    [Fact]
    public void CarProfiles_AStoredProfilesRowIsEnabled_AndOpensItsSettingsOrSerialEntryToAddAProductToIt() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        await AddProfile(app, "Golf");
        await app.TapMenu(AppResources.ProfilesMenuItem);
        var profiles = await app.At<CarProfilesPageViewModel>("//CarProfilesPage");
        // TapTheRow finds the Golf row's ViewCell, asserts it is enabled and fully opaque, then
        // taps it at index 0, the only stored profile.
        async Task TapTheRow()
        {
            var list = app.Page.FindByName<ListView>("CarProfilesListView");
            var row = (ViewCell)await AppStart.Until(() => list.TemplatedItems.FirstOrDefault(c => ((ICarProfile)c.BindingContext).ProfileName == "Golf"));
            Assert.True(row.IsEnabled);
            Assert.Equal(1.0, row.View.Opacity);
            list.NotifyRowTapped(0, row);
        }
        await TapTheRow();
        // Tapping the row normally opens that profile's settings.
        var settings = await app.At<SmartCarProfileSettingsPageViewModel>("//CarProfilesPage/SmartCarProfileSettingsPage");
        await AppStart.Until(() => settings.CarProfileName == "Golf");

        // The new-product popup's "add to an existing profile" opens the page in its select-only mode.
        await app.TapMenu(AppResources.ProfilesMenuItem);
        await app.At<CarProfilesPageViewModel>("//CarProfilesPage");
        AppStart.Tap(profiles.AddNewCarProfileCommand);
        var popup = await app.Popup<CarProfilesNewProductPopup>();
        AppStart.Tap(((CarProfilesNewProductPopupDialogViewModel)popup.BindingContext).AddProductToExistingProfileCommand);
        // The popup's add-to-existing command closes it and puts the list into its add-to-existing
        // mode; both are polled together with the busy flag.
        await AppStart.Until(() => app.Popups.Count == 0 && profiles.AddingProductToExistingCarProfile && !profiles.IsBusy);
        // In that mode the same row leads to serial entry rather than to the settings page.
        await TapTheRow();
        var serial = await Started(app);
        // Serial entry checks the new product against the chosen profile, which holds a tuning module.
        app.Page.FindByName<Entry>("SerialNumberEntry").Text = "6230000000001";
        AppStart.Tap(serial.NextCommand);
        // AddProfile gave the chosen profile a tuning product, so adding another tuning product to
        // it is refused.
        Assert.Contains(AppResources.TuningAlreadyInSelectedProfile, await app.Message());
    });

    [Fact]
    public void InstallationReadyPopup_ItsButtonsAnswerTheRegistrationFlow() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        var page = await Started(app);
        // The private method is reached by reflection because no page command opens this popup
        // with a chosen manual address.
        var show = typeof(Base.EnterSerialPageViewModel).GetMethod("ShowInstallationAndManualMessageAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        async Task<bool> Answer(int button)
        {
            // The returned task completes only when a button is pressed, so it is awaited after
            // the tap and after the popup has closed.
            var answer = (Task<bool>)show.Invoke(page, ["http://127.0.0.1/manual"]);
            var popup = await app.Popup<InstallationReadyPage>();
            // Buttons are picked by their order among the popup's Button descendants.
            AppStart.Tap(AppStart.Descendants<Button>(popup).ElementAt(button).Command);
            await AppStart.Until(() => app.Popups.Count == 0);
            return await answer;
        }
        Assert.True(await Answer(0)); // scanner: on to the connection step
        Assert.False(await Answer(1)); // skip: the flow stops
    });

    [Fact]
    public void Menu_APagesMenuButtonOpensTheFlyout_AndItsItemsFollowTheGarage() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        var shell = (Base.AppShellViewModel)app.Shell.BindingContext;
        // True when the settings and drive-settings items all match enabled; a null MenuItems
        // counts as false, while a list with neither item passes.
        bool ItemsEnabled(bool enabled) => shell.MenuItems?.Where(i => i.Tag == "settingsmenu" || i.Title == AppResources.DriveSettingsMenuItem).All(i => i.IsMenuItemEnabled == enabled) == true;
        await AddProfile(app, "Golf");
        // Storing a profile enables those items without any navigation.
        await AppStart.Until(() => ItemsEnabled(true));
        await app.TapMenu(AppResources.ProfilesMenuItem);
        var profiles = await app.At<CarProfilesPageViewModel>("//CarProfilesPage");
        // A page's header button must open the shell flyout.
        AppStart.Tap(AppStart.Descendants<TopHeader>(app.Page).Single().OpenMenuCommand);
        await AppStart.Until(() => app.Shell.FlyoutIsPresented);

        // Deleting the only profile empties the garage.
        AppStart.Tap(profiles.DeleteCarProfileCommand, (await AppStart.Until(() => profiles.RegisteredCarProfiles.SingleOrDefault())).Id);
        Assert.Contains(AppResources.DeleteProfileConfirmation, await app.Message());
        // An empty garage sends the app to the add-first-product page.
        await app.At<AddFirstProductPageViewModel>("//AddFirstProductPage");
        // With no profile left, the settings and drive-settings items turn disabled.
        await AppStart.Until(() => ItemsEnabled(false));
    });

    [Fact]
    public void Support_ShowsTheDealerTheBackendGaveForTheProduct_AndCallsIt() => MainLoop.Run(async () =>
    {
        using var backend = new Backend.BackendServer();
        using var app = new AppStart();
        await Started(app);
        // The backend address is set after startup, so only the calls below go to the local
        // server.
        app.UseBackend(backend.Url);
        // Registration needs a module on the radio, which isn't here: the product is stored as
        // registration stores it, with the dealer the app's backend client gets for its serial.
        var car = await app.Get<IBackendDataService>().GetCarDataAsync("6230000000001");
        // The distributor info is stored as XML with ToXmlString(null), in the form a stored
        // product holds it.
        await AddProfile(app, "Golf", new() { DeviceType = "tuning", SerialNumber = "6230000000001", DistributorInfoData = car.DistributorInfo.ToXmlString(null) });
        await app.TapMenu("supportmenu");
        var support = await app.At<SupportPageViewModel>("//SupportPage");
        // Until yields the default tuple while Distributor is still null, so the comparison waits
        // for the loaded dealer.
        Assert.Equal(("Autoteile Nord GmbH", "+49 40 000000"), await AppStart.Until(() => support.Distributor is null ? default : (support.Distributor, support.Phone)));
        AppStart.Tap(support.CallCenterCommand);
        // The call command goes through the launcher as a tel: request with the dealer's phone.
        Assert.Equal("open tel:+49 40 000000", await AppStart.Until(() => app.Launcher.Requests.LastOrDefault()));
    });

    [Fact]
    public void EngineCodes_ATickIgnoresAPendingCode_AndClearingItTakesItOff() => MainLoop.Run(async () =>
    {
        // An interrupted OBD check left its pending codes; the start resumes the check.
        using var app = new AppStart(data => File.WriteAllText(Path.Combine(data, "obd-flow-cache.json"),
            """{"SerialNumber":"6230000000001","ObdErrorStorage":{"PermanentErrors":[],"PendingErrors":["P0420","P0300"],"NoOfErrors":2}}"""));
        // With the cached check file present, the start resumes the OBD flow at its second step
        // instead of stopping at serial entry.
        await app.At<Base.Obd.StepTwoPageViewModel>("//EnterSerialPage/PresentationPage/StepOnePage/StepTwoPage");
        // The profile's product is marked IsObd, which the engine-codes page works from.
        await AddProfile(app, "Golf", new() { DeviceType = "tuning", SerialNumber = "6230000000001", IsObd = true });
        await app.TapMenu(AppResources.ErrorNotificationsMenuItem);
        var codes = await app.At<Base.EngineCodesPageViewModel>("//EngineCodesPage");
        // The settings facade is read to check that the ignore list is stored, not only shown.
        var settings = app.Get<ITorlaNorSettingsFacade>();
        // The page's lists in order: pending, confirmed, ignored.
        Task<CheckBox> Box(int list, string code) => AppStart.Until(() => AppStart.Descendants<TorlaNor.Views.Plus.Controls.ErrorCodeControl>(app.Page)
            .ElementAtOrDefault(list) is { } rows ? AppStart.Descendants<CheckBox>(rows).FirstOrDefault(b => ((ObdError)b.BindingContext).Id == code) : null);

        // A pending code starts unticked.
        var pending = await Box(0, "P0420");
        Assert.False(pending.IsChecked);
        // Ticking it ignores the code, which moves it into the third list, ticked there.
        pending.IsChecked = true;
        var ignored = await Box(2, "P0420");
        Assert.True(ignored.IsChecked);
        // Only the ticked code is stored as ignored; P0300 stays pending.
        Assert.Equal(["P0420"], await settings.GetIgnoreObdCodeSettingAsync());

        ignored.IsChecked = false;
        // Unticking it in the ignored list takes it off again; the list count is polled, then the
        // stored setting is checked empty.
        await AppStart.Until(() => codes.IgnoredErrorCodes.Count == 0);
        Assert.Empty(await settings.GetIgnoreObdCodeSettingAsync());
    });

    [Fact]
    public void SerialNumberInfoAndTroubleshootingPopups_OpenAndClose() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        var page = await Started(app);
        AppStart.Tap(page.GoToInfoPageCommand);
        // The info popup is awaited first, then its message, and afterwards the popup stack must
        // be empty.
        await app.Popup<SerialNumberInfoPage>();
        await app.Message();
        await AppStart.Until(() => app.Popups.Count == 0);

        // No page of this app opens the troubleshooting popup; it opens through its modal route.
        await app.Get<INavigationService>().NavigateToModalAsync(ModalNavigationRoutes.TroubleshootingInfoRoute);
        var troubleshooting = await app.Popup<TroubleshootingInfoPage>();
        AppStart.Tap(((Base.TroubleshootingInfoPageViewModel)troubleshooting.BindingContext).SupportCommand);
        // The Email.Default in use records each request, so the mail the support command composes
        // can be read back.
        var mail = (Android.OS.EmailStandIn)Microsoft.Maui.ApplicationModel.Communication.Email.Default;
        // The mail goes to the MailLabel address with the troubleshooting subject.
        Assert.Equal($"mail to {AppResources.MailLabel}: {AppResources.TroubleshootingEmailSubject}", await AppStart.Until(() => mail.Requests.LastOrDefault()));
        // Sending the mail is followed by a message, after which the popup closes.
        await app.Message();
        await AppStart.Until(() => app.Popups.Count == 0);
    });

    [Fact]
    public void Pairing_IsAnsweredWithTheModulesPinOnlyWhileResumed() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        // The pin comes from the serial through SerialNumberToPin, the same derivation the connect
        // step uses.
        var pin = "1010927123456".SerialNumberToPin();
        app.Get<IPinContainer>().Pin = pin; // as serial entry's connect step sets it
        // Request sends an ordered pairing-request broadcast carrying a new module, and returns it
        // so its received pin and bond state can be read.
        BluetoothDevice Request()
        {
            var module = new BluetoothDevice(pin);
            app.Activity.SendOrderedBroadcast(new Intent(BluetoothDevice.ActionPairingRequest).PutExtra(BluetoothDevice.ExtraDevice, module), null);
            return module;
        }
        // While the activity is paused, a pairing request gets no pin.
        app.Activity.PerformPause();
        Assert.Null(Request().ReceivedPin);
        // Once resumed, the same request is answered with the pin and the module ends up bonded.
        app.Activity.PerformResume();
        Assert.Equal(Bond.Bonded, Request().BondState);
    });

    [Fact]
    public void EveryRoute_OpensItsPageWithItsViewModel() => MainLoop.Run(async () =>
    {
        using var app = new AppStart();
        await Started(app);
        await app.TapMenu("demo");
        await app.At<Base.CarProfilesSelectionPageViewModel>("//CarProfilesSelectionPage");
        // Top-level routes are taken from each shell item's current content.
        var shellContents = app.Shell.Items.Select(i => "//" + i.CurrentItem.CurrentItem.Route).ToList();
        // These routes are registered rather than shell contents, so they are opened under
        // DriveSettingsPage.
        string[] registered = [NavigationRoutes.SmartCarProfileSettingsRoute, NavigationRoutes.RxCarProfileSettingsRoute, NavigationRoutes.FineTuneRoute];
        foreach (var route in shellContents.Concat(registered.Select(r => "//DriveSettingsPage/" + r)).Append("//EnterSerialPage/ScanBarCodePage"))
        {
            // Every navigation carries CurrentDriveMode Sport, so routes that take a drive mode
            // get one.
            await app.Shell.GoToAsync(route, new Dictionary<string, object> { { NavigationParameterKeys.CurrentDriveMode, DriveMode.Sport } });
            // The route's last segment must equal the page type, so
            // "//DriveSettingsPage/FineTunePage" must show a FineTunePage.
            Assert.Equal(route.Split('/')[^1], app.Page.GetType().Name);
            Assert.EndsWith("ViewModel", app.Page.BindingContext?.GetType().Name);
            // A page without its own BindingContext would inherit the shell's, so the shell's view
            // model is ruled out.
            Assert.IsNotType<Base.AppShellViewModel>(app.Page.BindingContext);
            if (route == "//LoadingPage") // it sends the user on; that navigation lands before the next route opens
                await AppStart.Until(() => app.Location != route);
        }
        // The shell content count is pinned, so adding or removing a shell page must be reflected
        // here.
        Assert.Equal(11, shellContents.Count);
    });

    /// <summary>The device reported as another platform than Android.</summary>
    internal sealed class OtherPlatform(IDeviceInfo device) : IDeviceInfo
    {
        public string Model => device.Model;
        public string Manufacturer => device.Manufacturer;
        public string Name => device.Name;
        public string VersionString => device.VersionString;
        public Version Version => device.Version;
        /// <summary>
        /// Platform is the only member not passed through; any value other than Android makes the
        /// page skip its Android-only permission step.
        /// </summary>
        public DevicePlatform Platform => DevicePlatform.Create("Host");
        public DeviceIdiom Idiom => device.Idiom;
        public DeviceType DeviceType => device.DeviceType;
    }
}

/*
 * Runs view models from an AppServices container on the MAUI main loop and checks the routes and
 * menu state they produce from stored car profiles and settings. AddProfile stores a default
 * profile with one product, and StartFromLoadingPage starts the loading page and reports the first
 * route it navigates to. The tests cover start-up routing, the shell menu and its demo toggle,
 * warm-up timer temperature ranges in each unit, and the settings page's warm-up toggles.
 */
using Microsoft.Extensions.DependencyInjection;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.Types;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.TuningPro;
using AppResources = TorlaNor.Localization.TuningPro.LocalizationResources.AppResources;

namespace TorlaNor.Tests.ViewModels;

[Collection("MauiMainLoop")]
public class ViewModelTests
{
    /// <summary>
    /// Each profile is marked default and gets a single product whose serial number is the profile
    /// name plus "-1"; the test fails unless the add succeeds.
    /// </summary>
    static async Task AddProfile(AppServices app, string name, string deviceType, bool isObd = false) =>
        Assert.True(await app.Get<ICarProfilesRepository>().AddCarProfileAsync(new CarProfileV6
        {
            ProfileName = name,
            IsDefault = true,
            Products = [new() { DeviceType = deviceType, SerialNumber = $"{name}-1", IsObd = isObd }]
        }));

    static async Task<string> StartFromLoadingPage(AppServices app)
    {
        app.Get<LoadingPageViewModel>().OnNavigatedTo(null);
        // The lambda gives null while the location is still //LoadingPage, so the awaited value is
        // the first route reached after it.
        return await AppServices.Until(() => app.Location == "//LoadingPage" ? null : app.Location);
    }

    [Fact]
    public void LoadingPage_WithAnRxProfile_OpensRxDriveSettings() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        await AddProfile(app, "Golf", "rx");
        // A single rx profile sends start-up straight to the RX drive settings, with no selection
        // step.
        Assert.Equal("//RxDriveSettingsPage", await StartFromLoadingPage(app));
    });

    [Fact]
    public void LoadingPage_WithTwoProfiles_AsksForTheSelection() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        await AddProfile(app, "Golf", "xlr");
        await AddProfile(app, "Audi", "xlr");
        // With two profiles stored, start-up goes to the selection page even though both are
        // marked default.
        Assert.Equal("//CarProfilesSelectionPage", await StartFromLoadingPage(app));
    });

    [Fact]
    public void AppShellMenu_ProfilesEnableItems_AndAnObdProductAddsTheErrorItem() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var shell = app.Get<AppShellViewModel>();
        var menu = await shell.ConstructMainMenuAsync();
        // With no profiles, the first and fourth of the five items are disabled. One OBD tuning
        // profile enables all of them and puts the error notifications item third.
        Assert.Equal(new bool?[] { false, true, true, false, true }, menu.Select(i => i.IsMenuItemEnabled));

        await AddProfile(app, "Golf", "tuning", isObd: true);
        menu = await shell.ConstructMainMenuAsync();
        Assert.All(menu, i => Assert.True(i.IsMenuItemEnabled));
        Assert.Equal(AppResources.ErrorNotificationsMenuItem, menu[2].Title);
    });

    [Fact]
    public void AppShellMenu_DemoItemSwitchesDemoModeOnAndOff() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var shell = app.Get<AppShellViewModel>();
        var session = app.Get<IUserSession>();
        // The item comes from the first menu build and its command is run twice, while the current
        // title is read from shell.MenuItems.
        var demo = (await shell.ConstructMainMenuAsync()).Single(i => i.Tag == "demo");

        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)demo.Command).ExecuteAsync(null);
        Assert.True(session.IsInDemoMode);
        Assert.Equal("//CarProfilesSelectionPage", app.Location);
        Assert.Equal(AppResources.StopDemoMenuItem, shell.MenuItems.Single(i => i.Tag == "demo").Title);

        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)demo.Command).ExecuteAsync(null);
        Assert.False(session.IsInDemoMode);
        // Leaving demo mode with no stored profiles lands on the add-first-product page.
        Assert.Equal("//AddFirstProductPage", app.Location);
    });

    [Fact]
    public void WarmupTimer_LoadedInCelsiusAfterFahrenheit_TakesTheCelsiusRange() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var settings = app.Get<ITorlaNorSettingsFacade>();
        var timer = (TorlaNor.ViewModels.Controls.SmartWarmupTimerViewModel)app.Get<TorlaNor.ViewModels.TuningPro.DriveSettingsPageViewModel>().WarmupTimerViewModel;
        // Both units expect a range of 60 to 90 °C with threshold 70. By F = C × 9/5 + 32 these
        // give 140, 158 and 194 °F, and reloading after the switch to Celsius must drop the
        // Fahrenheit values.
        var oilAt50Aiming70 = Tuple.Create(WarmupTimerType.Oil, 50, 70);

        await settings.SaveTemperatureUnitSettingAsync(TemperatureUnit.Fahrenheit);
        await timer.LoadAsync(oilAt50Aiming70);
        Assert.Equal((140, 158, 194), (timer.WarmupTimerTemperatureMin, timer.WarmupTimerTemperatureThreshold, timer.WarmupTimerTemperatureMax));

        await settings.SaveTemperatureUnitSettingAsync(TemperatureUnit.Celsius);
        await timer.LoadAsync(oilAt50Aiming70);
        Assert.Equal((60, 70, 90), (timer.WarmupTimerTemperatureMin, timer.WarmupTimerTemperatureThreshold, timer.WarmupTimerTemperatureMax));
    });

    [Fact]
    public void SettingsPage_ShowsTheStoredWarmupTimerToggles() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var settings = app.Get<ITorlaNorSettingsFacade>();
        await settings.SaveSmartWarmupTimerEnabledSettingAsync(true);
        await settings.SaveLimiterActivatedSettingAsync(true);
        // The view model is built through ActivatorUtilities, which takes its dependencies from
        // the container.
        var page = ActivatorUtilities.CreateInstance<TorlaNor.ViewModels.TuningPro.SettingsPageViewModel>(app.Services);

        page.OnNavigatedTo(null);

        // OnNavigatedTo is not awaited here, so the test waits until both toggles read true; the
        // limiter toggle is expected to follow the limiter-activated setting saved above.
        Assert.True(await AppServices.Until(() => page.SmartWarmupTimerEnabled && page.LimiterDuringWarmupTimerEnabled));
    });
}

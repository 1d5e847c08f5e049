using System.Reflection;
using Microsoft.Maui.Devices;
using TorlaNor.Abstractions.Session;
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
        return await AppServices.Until(() => app.Location == "//LoadingPage" ? null : app.Location);
    }

    [Fact]
    public void LoadingPage_WithoutAProfile_SendsToSerialEntry() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        Assert.Equal("//EnterSerialPage", await StartFromLoadingPage(app));
    });

    [Fact]
    public void LoadingPage_WithAnRxProfile_OpensRxDriveSettings() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        await AddProfile(app, "Golf", "rx");
        Assert.Equal("//RxDriveSettingsPage", await StartFromLoadingPage(app));
    });

    [Fact]
    public void LoadingPage_WithTwoProfiles_AsksForTheSelection() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        await AddProfile(app, "Golf", "xlr");
        await AddProfile(app, "Audi", "xlr");
        Assert.Equal("//CarProfilesSelectionPage", await StartFromLoadingPage(app));
    });

    static async Task<string> NextWithSerial(AppServices app, string serial)
    {
        var page = app.Get<TorlaNor.ViewModels.TuningPro.EnterSerialPageViewModel>();
        page.SerialNumber = serial;
        var next = page.NextCommand.ExecuteAsync(null);
        var message = await app.Message();
        var text = message.Message;
        message.ClosePopUpCommand.Execute(null);
        await next;
        return text;
    }

    [Fact]
    public void EnterSerial_Empty_AsksForTheSerial() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        Assert.Equal(AppResources.SerialNumberMandatoryLabel, await NextWithSerial(app, ""));
    });

    [Fact]
    public void EnterSerial_Invalid_SaysItIsWrong() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        Assert.Equal(AppResources.WrongSerialNumberDescription, await NextWithSerial(app, "9990000000000"));
    });

    /// <summary>
    /// MAUI's Permissions can't be answered off a phone (the Android stand-in has no hook for
    /// them), so while the valid serial runs the device reports another platform, which the page
    /// lets through its Android-only permission step.
    /// </summary>
    [Fact]
    public void EnterSerial_ValidXlr_EndsInNoDeviceOnTheRadio() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var setCurrent = typeof(DeviceInfo).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!;
        var android = DeviceInfo.Current;
        setCurrent.Invoke(null, [new OtherPlatform(android)]);
        try
        {
            Assert.Equal(AppResources.ConnectionFailed, await NextWithSerial(app, "1010927123456"));
        }
        finally
        {
            setCurrent.Invoke(null, [android]);
        }
        Assert.Empty(app.Popups.PopupStack);
    });

    sealed class OtherPlatform(IDeviceInfo device) : IDeviceInfo
    {
        public string Model => device.Model;
        public string Manufacturer => device.Manufacturer;
        public string Name => device.Name;
        public string VersionString => device.VersionString;
        public Version Version => device.Version;
        public DevicePlatform Platform => DevicePlatform.Create("Host");
        public DeviceIdiom Idiom => device.Idiom;
        public DeviceType DeviceType => device.DeviceType;
    }

    [Fact]
    public void AppShellMenu_ProfilesEnableItems_AndAnObdProductAddsTheErrorItem() => MainLoop.Run(async () =>
    {
        using var app = new AppServices();
        var shell = app.Get<AppShellViewModel>();
        var menu = await shell.ConstructMainMenuAsync();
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
        var demo = (await shell.ConstructMainMenuAsync()).Single(i => i.Tag == "demo");

        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)demo.Command).ExecuteAsync(null);
        Assert.True(session.IsInDemoMode);
        Assert.Equal("//CarProfilesSelectionPage", app.Location);
        Assert.Equal(AppResources.StopDemoMenuItem, shell.MenuItems.Single(i => i.Tag == "demo").Title);

        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)demo.Command).ExecuteAsync(null);
        Assert.False(session.IsInDemoMode);
        Assert.Equal("//AddFirstProductPage", app.Location);
    });
}

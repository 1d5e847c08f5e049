/*
 * Drives MauiNavigationService against a real Shell, and StyleManager against a real Application's
 * resources. The navigation test builds a shell with two root routes and one registered push
 * route. It then registers a popup under the serial-number-info key so that modal routes resolve
 * through keyed services. The style test checks that applying a style swaps only the style
 * dictionary among the merged dictionaries and keeps the converter registry. It also checks that
 * an unknown key changes nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Mopups.Services;
using TorlaNor.Bootstrapper.Converters;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Navigation;

namespace TorlaNor.Tests.CommonMaui;

[Collection("MauiMainLoop")]
public class NavigationAndStyleTests
{
    [Fact]
    public void NavigatesToShellRoutesAndToKeyedPopupsAndBack() => MainLoop.Run(async () =>
    {
        var shell = new Shell();
        // ShellContent routes become root locations, reached as "//DriveSettingsPage" or
        // "//SupportPage".
        foreach (var route in new[] { "SupportPage", "DriveSettingsPage" })
            shell.Items.Add(new ShellContent { Route = route, Content = new ContentPage() });
        // FineTunePage is a pushed route, so it lands on top of the current root rather than
        // replacing it.
        Routing.RegisterRoute("FineTunePage", typeof(ContentPage));
        var app = new Application();
        Application.Current = app;
        app.MainPage = shell;
        ((IApplication)app).CreateWindow(null);
        var popups = new MopupService();
        var info = new InfoPopup();
        var services = new ServiceCollection()
            .AddKeyedSingleton<SimpleBasePopupPage>(ModalNavigationRoutes.SerialNumberInfoRoute.ToString(), info).BuildServiceProvider();
        var navigation = new MauiNavigationService(popups, services);

        await navigation.NavigateToAsync(NavigationRootRoutes.DriveSettingsRoute);
        Assert.Equal("//DriveSettingsPage", shell.CurrentState.Location.ToString());
        await navigation.NavigateToAsync(NavigationRoutes.FineTuneRoute);
        // EndsWith, because the pushed page's location keeps the root it was pushed on as a
        // prefix.
        Assert.EndsWith("/FineTunePage", shell.CurrentState.Location.ToString());
        await navigation.GoBackAsync();
        Assert.Equal("//DriveSettingsPage", shell.CurrentState.Location.ToString());

        await navigation.NavigateToModalAsync(ModalNavigationRoutes.SerialNumberInfoRoute);
        Assert.Same(info, Assert.Single(popups.PopupStack));
        // Navigating to a root route also closes the open popups.
        await navigation.NavigateToAsync(NavigationRootRoutes.SupportRoute);
        Assert.Empty(popups.PopupStack);
        Assert.Equal("//SupportPage", shell.CurrentState.Location.ToString());
    });

    [Fact]
    public void StyleManagerSwapsTheActiveStyleAndKeepsTheConverters() => MainLoop.Run(async () =>
    {
        var app = new Application();
        Application.Current = app;
        var converters = new CommonConverterRegistry();
        // The converter registry is merged first and has to stay when styles change.
        app.Resources.MergedDictionaries.Add(converters);
        var defaultStyle = new TorlaNor.TuningPro.Style.Style();
        var rxStyle = new TorlaNor.TuningPro.Style.RxStyle();
        var manager = new StyleManager(new Dictionary<string, IResourceDictionary> { ["default"] = defaultStyle, ["rxstyle"] = rxStyle });
        var changes = 0;
        manager.StyleChanged += (_, _) => changes++;

        manager.ApplyStyle("default");
        Assert.Equal(defaultStyle["DefaultAppColor"], app.Resources["DefaultAppColor"]);
        manager.ApplyStyle("rxstyle");
        // An unknown key leaves rxstyle active.
        manager.ApplyStyle("unknown");

        Assert.NotEqual(defaultStyle["DefaultAppColor"], app.Resources["DefaultAppColor"]);
        Assert.Equal(rxStyle["DefaultAppColor"], app.Resources["DefaultAppColor"]);
        Assert.IsType<Style>(app.Resources["TitleLabel"]);
        // The converters stay in first place, and rxstyle replaced the default style rather than
        // being added next to it.
        Assert.Equal(new ResourceDictionary[] { converters, rxStyle }, app.Resources.MergedDictionaries);
        // Three calls give two StyleChanged events: the unknown key raised none.
        Assert.Equal(2, changes);
        // Converters from the registry still resolve after the swap.
        Assert.IsType<CommunityToolkit.Maui.Converters.InvertedBoolConverter>(app.Resources["InverseBoolConverter"]);
        // Keeps the lambda asynchronous without any real waiting.
        await Task.CompletedTask;
    });

    /// <summary>
    /// A minimal popup used as the keyed modal page.
    /// </summary>
    private class InfoPopup : SimpleBasePopupPage;
}

using System.Reflection;
using Android.OS;
using Android.Runtime;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Mopups.Services;
using TorlaNor.Common.Constants;
using TorlaNor.Tests.Storage;
using TorlaNor.TuningPro;
using TorlaNor.ViewModels;

namespace TorlaNor.Tests.App;

/// <summary>
/// Starts the app as stubs/Host does (MainApplication → CreateMauiApp → MainActivity create,
/// post-create, resume) on a fresh data folder, preferences and launcher; build it on the main loop.
/// </summary>
sealed class AppStart : IDisposable
{
    readonly StorageFolder _folder = new();
    public MainActivity Activity { get; } = new();
    public LauncherStandIn Launcher { get; } = new();
    public IServiceProvider Services { get; }

    /// <param name="beforeStart">Gets the app's data folder before the app starts, to put files in place.</param>
    public AppStart(Action<string> beforeStart = null)
    {
        beforeStart?.Invoke(_folder.Root);
        UnregisterAppShellRoutes();
        Set(typeof(FileSystem), "SetCurrent", new FileSystemStandIn(_folder.Root));
        Set(typeof(Preferences), "SetDefault", new PreferencesStandIn());
        Set(typeof(Launcher), "SetDefault", Launcher);
        Set(typeof(Browser), "SetDefault", Launcher);
        var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        Services = application.Services;
        Activity.PerformCreate(null);
        Activity.PerformPostCreate(null);
        Activity.PerformResume();
    }

    /// <summary>
    /// MAUI keeps routes process-wide and refuses one name for two pages: the routes AppShell
    /// registers go before the app starts (other tests register stand-in pages under them) and when it ends.
    /// </summary>
    static void UnregisterAppShellRoutes()
    {
        foreach (var route in new[] { NavigationRootRoutes.DriveSettingsRoute, NavigationRootRoutes.RxDriveSettingsRoute, NavigationRootRoutes.SupportRoute,
                     NavigationRootRoutes.EnterSerialNumberRoute, NavigationRootRoutes.CarProfilesSelection, NavigationRootRoutes.AddFirstProductRoute,
                     NavigationRootRoutes.ScanBarCodeRoute, NavigationRoutes.SmartCarProfileSettingsRoute, NavigationRoutes.RxCarProfileSettingsRoute, NavigationRoutes.FineTuneRoute })
            Routing.UnRegisterRoute(route.ToString());
    }

    static void Set(Type api, string hook, object implementation) =>
        api.GetMethod(hook, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);

    public T Get<T>() => Services.GetRequiredService<T>();

    /// <summary>Points the app's settings (its embedded app.config names 127.0.0.1:5080) at a backend stand-in.</summary>
    public void UseBackend(string url)
    {
        var settings = Get<TorlaNor.Data.Abstractions.Configuration.IConfigurationService>();
        settings.GetType().GetProperty("TorlaNorBackendRootUrl")!.SetValue(settings, url + "/v1");
        settings.GetType().GetProperty("TorlaNorBackendRootV2Url")!.SetValue(settings, url + "/v2");
    }

    public Shell Shell => (Shell)((Window)Activity.GetWindow()).Page;

    public Page Page => Shell.CurrentPage;

    public string Location => Shell.CurrentState?.Location.ToString();

    public IReadOnlyList<Mopups.Pages.PopupPage> Popups => MopupService.Instance.PopupStack;

    /// <summary>Pumps the main loop until probe gives a value.</summary>
    public static Task<T> Until<T>(Func<T> probe) => ViewModels.AppServices.Until(probe);

    /// <summary>Waits until the shell shows route and its page has its view model.</summary>
    public Task<TViewModel> At<TViewModel>(string route) where TViewModel : class =>
        Until(() => Location == route ? Page?.BindingContext as TViewModel : null);

    /// <summary>A tap on what binds command.</summary>
    public static void Tap(System.Windows.Input.ICommand command, object parameter = null) => command.Execute(parameter);

    /// <summary>A tap on the flyout menu's item with this tag or title, once the shell built its menu.</summary>
    public async Task TapMenu(string tagOrTitle) =>
        Tap(await Until(() => ((AppShellViewModel)Shell.BindingContext).MenuItems?.FirstOrDefault(i => i.Tag == tagOrTitle || i.Title == tagOrTitle)?.Command));

    /// <summary>The popup on top once one shows, of type T.</summary>
    public Task<T> Popup<T>() where T : class => Until(() => Popups.LastOrDefault() as T);

    /// <summary>
    /// What the dialog on top shows (its labels' texts) once a popup with a button is on top; then
    /// taps its first visible button.
    /// </summary>
    public async Task<string> Message()
    {
        var (popup, button) = await Until(() => Popups.LastOrDefault() is { } top && Button(top) is { } command ? (top, command) : default);
        var shown = string.Join("\n", Descendants<Label>(popup).Select(l => l.Text));
        Tap(button);
        return shown;
    }

    static System.Windows.Input.ICommand Button(Page popup) =>
        Descendants<View>(popup).Select(v => v is Button b ? b.Command : (v as ImageButton)?.Command).FirstOrDefault(c => c != null);

    /// <summary>The visible elements of type T under element.</summary>
    public static IEnumerable<T> Descendants<T>(Element element) where T : VisualElement =>
        element.GetVisualTreeDescendants().OfType<T>().Where(Shown);

    static bool Shown(Element element)
    {
        for (; element is VisualElement view; element = element.Parent)
            if (!view.IsVisible)
                return false;
        return true;
    }

    public void Dispose()
    {
        Activity.PerformPause();
        Activity.PerformStop();
        MopupService.Instance.PopAllAsync(false).GetAwaiter().GetResult();
        UnregisterAppShellRoutes();
        _folder.Dispose();
    }
}

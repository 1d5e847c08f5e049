/*
 * Implements INavigationService using MAUI Shell for pages and the Mopups popup stack for modals.
 * Routes become Shell locations through their ToString text. Modal routes are resolved to popup
 * pages registered as keyed services and pushed onto the popup stack. NavigateToAsync pops all
 * open popups first by default, then either pushes a popup or performs a Shell navigation.
 */
namespace TorlaNor.Common.Maui.Navigation;

using System.Collections.Generic;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Constants;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Interfaces;
using Mopups.Pages;

public class MauiNavigationService : INavigationService
{
    private readonly IPopupNavigation _popupNavigation;
    private readonly IServiceProvider _serviceProvider;

    public MauiNavigationService(IPopupNavigation popupNavigation, IServiceProvider serviceProvider)
    {
        this._popupNavigation = popupNavigation;
        _serviceProvider = serviceProvider;
        // Both push and pop call OnNavigatedFrom(null) on the popup's binding context when that
        // context implements INavigationAware.
        _popupNavigation.Pushed += (sender, popupNavigationEventArgs) => (popupNavigationEventArgs?.Page?.BindingContext as INavigationAware)?.OnNavigatedFrom(null);
        _popupNavigation.Popped += (sender, popupNavigationEventArgs) => (popupNavigationEventArgs?.Page?.BindingContext as INavigationAware)?.OnNavigatedFrom(null);
    }

    public Task InitializeAsync()
    {
        // Startup navigation goes to the support route.
        return NavigateToAsync(NavigationRootRoutes.SupportRoute);
    }
        
    public Task NavigateToRootAsync(string route, IDictionary<string, object> routeParameters = null)
    {
        // The /// prefix makes Shell treat the route as absolute and replace the current
        // navigation stack. routeParameters is not forwarded to Shell here.
        return Shell.Current.GoToAsync(new ShellNavigationState($"///{route}"));
    }

    public Task NavigateToModalAsync(ModalRouteInfo modalRouteInfo, IDictionary<string, object> routeParameters = null)
    {
        // Looks for a popup keyed by the route name, first as SimpleBasePopupPage, then as a plain
        // PopupPage and then as ICustomPopupDialogView cast to it.
        var page = _serviceProvider.GetKeyedService<SimpleBasePopupPage>(modalRouteInfo.ToString()) ?? _serviceProvider.GetKeyedService<PopupPage>(modalRouteInfo.ToString()) ?? (SimpleBasePopupPage?) _serviceProvider.GetKeyedService<ICustomPopupDialogView>(modalRouteInfo.ToString());
        // A service found only as ICustomPopupDialogView must also be a SimpleBasePopupPage, or
        // the cast above throws InvalidCastException. If no keyed service matches at all, null is
        // passed to PushAsync.
        return _popupNavigation.PushAsync(page);
    }

    public Task CloseModalAsync(bool animate = true)
    {
        // Pops the whole popup stack, not just the top popup, and always without animation.
        return _popupNavigation.PopAllAsync(false);
    }

    public async Task NavigateToAsync(RouteInfo route, IDictionary<string, object> routeParameters = null, bool closeAllModals = true)
    {
        var shellNavigation = new ShellNavigationState(route.ToString());

        // Closing popups first keeps the new page or popup from sitting under stale ones. Pass
        // closeAllModals false to stack a popup on top of an open one.
        if (closeAllModals && _popupNavigation.PopupStack.Count > 0)
        {
            await CloseModalAsync();
        }

        // A modal route names a popup, which the popup stack shows rather than the shell.
        if (route is ModalRouteInfo modalRouteInfo)
        {
            await NavigateToModalAsync(modalRouteInfo, routeParameters);
            return;
        }

        if (routeParameters != null) await Shell.Current.GoToAsync(shellNavigation, routeParameters);
        else
        {
            await Shell.Current.GoToAsync(shellNavigation);
        }
    }

    public Task GoBackAsync(IDictionary<string, object> routeParameters = null)
    {
        // ".." goes back one level in the Shell navigation stack. Any parameters are delivered to
        // the page being returned to.
        if (routeParameters == null) return Shell.Current.GoToAsync($"..");
        return Shell.Current.GoToAsync($"..", routeParameters);
    }
}

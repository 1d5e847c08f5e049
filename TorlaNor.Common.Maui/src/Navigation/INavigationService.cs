using TorlaNor.Common.Constants;
   
namespace TorlaNor.Common.Maui.Navigation;

/// <summary>
/// Interface defining navigation operations.
/// </summary>
public interface INavigationService
{
    /// <summary>
    /// Initializes the navigation service.
    /// </summary>
    Task InitializeAsync();
        
    /// <summary>
    /// Navigates to a specified page in the navigation stack.
    /// </summary>
    /// <param name="route">Page of the view to navigate to.</param>
    /// <param name="routeParameters">Optional parameters for routing.</param>
    /// <param name="closeAllModals">Closes all modals in modal navigation stack if true.</param>
    Task NavigateToAsync(RouteInfo route, 
                         IDictionary<string, object>? routeParameters = null, 
                         bool closeAllModals = true);
        
    /// <summary>
    /// Navigates to the root page of the navigation stack.
    /// </summary>
    /// <param name="route">The route to the root page.</param>
    /// <param name="routeParameters">Optional parameters for routing.</param>
    Task NavigateToRootAsync(string route, 
                             IDictionary<string, object>? routeParameters = null);

    /// <summary>
    /// Navigates to a modal view in the modal stack.
    /// </summary>
    /// <param name="modalRouteInfo">Modal route information.</param>
    /// <param name="routeParameters">Optional parameters for routing.</param>
    Task NavigateToModalAsync(ModalRouteInfo modalRouteInfo, 
                              IDictionary<string, object>? routeParameters = null);
        
    /// <summary>
    /// Closes the currently visible modal on stack.
    /// </summary>
    /// <param name="animate">Should navigation be animated?</param>
    Task CloseModalAsync(bool animate = true);
        
    /// <summary>
    /// Navigates back to the previous page in the navigation stack.
    /// </summary>
    /// <param name="routeParameters">Optional parameters for routing.</param>
    Task GoBackAsync(IDictionary<string, object>? routeParameters = null);
}

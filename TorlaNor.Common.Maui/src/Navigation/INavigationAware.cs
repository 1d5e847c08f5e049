namespace TorlaNor.Common.Maui.Navigation;

/// <summary>
/// Interface defining navigation awareness.
/// </summary>
public interface INavigationAware
{
    /// <summary>
    /// Called when navigating from the current page.
    /// </summary>
    /// <param name="parameters">Parameters related to the navigation event.</param>
    void OnNavigatedFrom(NavigatedFromEventArgs parameters);

    /// <summary>
    /// Called after navigating to a page.
    /// </summary>
    /// <param name="parameters">Parameters related to the navigation event.</param>
    void OnNavigatedTo(NavigatedToEventArgs parameters);
}

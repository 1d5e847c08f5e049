namespace TorlaNor.ViewModels;

/// <summary>
/// Contract for the connection-ready popup; it adds nothing to the popup dialog base, callers only
/// register and resolve the view model by it.
/// </summary>
public interface IConnectionReadyPageViewModel
{
}

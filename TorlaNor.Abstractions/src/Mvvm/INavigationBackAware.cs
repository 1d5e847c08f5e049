namespace TorlaNor.Abstractions.Mvvm
{
    /// <summary>
    /// Interface for ViewModels that need to respond to a back navigation request.
    /// </summary>
    public interface INavigationBackAware
    {
        /// <summary>
        /// Called when back navigation is requested.
        /// </summary>
        void OnBack();
    }
}

namespace TorlaNor.Abstractions.Mvvm
{
    /// <summary>
    /// For ViewModels that follow their page appearing and disappearing.
    /// </summary>
    public interface IViewIModelAppearanceAware
    {
        void OnAppearing();
        void OnDisappearing();
    }
}

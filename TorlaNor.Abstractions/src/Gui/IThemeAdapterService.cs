/*
 * Four parameterless calls, each switching to one named theme.
 */
namespace TorlaNor.Abstractions.Gui
{
    public interface IThemeAdapterService
    {
        void SetLightTheme();
        void SetDarkTheme();
        void SetUnspecifiedTheme();
        void SetLightLoadingTheme();
    }
}

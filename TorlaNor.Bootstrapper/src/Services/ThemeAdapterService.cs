using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Colours the system bar of the shown page: black for the light and dark themes, orange for the
/// loading screen in light mode.
/// </summary>
public class ThemeAdapterService : IThemeAdapterService
{
    public void SetLightTheme() => SetStatusBarColor(Colors.Black);

    public void SetDarkTheme() => SetStatusBarColor(Colors.Black);

    public void SetUnspecifiedTheme()
    {
        if (Application.Current?.RequestedTheme == AppTheme.Dark)
            SetDarkTheme();
        else
            SetLightTheme();
    }

    public void SetLightLoadingTheme()
    {
        // In dark mode the loading page is fine as it is.
        if (Application.Current?.RequestedTheme == AppTheme.Dark)
            return;

        SetStatusBarColor(Color.FromRgb(232, 89, 12));
    }

    private static void SetStatusBarColor(Color color)
    {
        try
        {
            Shell.Current?.CurrentPage?.Behaviors.Add(new StatusBarBehavior { StatusBarColor = color, StatusBarStyle = StatusBarStyle.LightContent });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}

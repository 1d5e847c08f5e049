/*
 * Colors the current activity's status and navigation bars for each theme mode. Light and dark
 * both apply opaque black, and the unspecified mode picks one of them from the system night-mode
 * setting. The loading variant applies a fixed RGB color, but only outside night mode. Every bar
 * update goes through the window of the Xamarin.Essentials current activity.
 */
using System;
using Android.Graphics;
using Xamarin.Essentials;
using TorlaNor.Abstractions.Gui;
using Android.App;

namespace TorlaNor.Droid.TuningPro.Services
{
    public class TuningProThemeAdapterService : IThemeAdapterService
    {
        public void SetLightTheme()
        {
            try
            {
                var color = Color.Argb(255, 0, 0, 0);
                Platform.CurrentActivity.Window.SetStatusBarColor(color);
                Platform.CurrentActivity.Window.SetNavigationBarColor(color);
            }
            catch(Exception ex)
            {
                // Failures, such as there being no current activity, are written to the console
                // instead of thrown.
                Console.WriteLine(ex);
            }
        }

        public void SetDarkTheme()
        {
            try
            {
                var color = Color.Argb(255, 0, 0, 0);
                Platform.CurrentActivity.Window.SetStatusBarColor(color);
                Platform.CurrentActivity.Window.SetNavigationBarColor(color);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SetUnspecifiedTheme()
        {
            try
            {
                // IsNightModeActive reads the system configuration at call time, so the chosen
                // theme follows the device setting when this runs.
                var isDarkMode = Application.Context.Resources.Configuration.IsNightModeActive;

                if (isDarkMode)
                    SetDarkTheme();
                else
                    SetLightTheme();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SetLightLoadingTheme()
        {
            var isDarkMode = Application.Context.Resources.Configuration.IsNightModeActive;

            //If it's dark mode, don't do anything because the loading page is fine
            if (isDarkMode)
                return;

            var color = Color.Rgb(232, 89, 12);
            Platform.CurrentActivity.Window.SetStatusBarColor(color);
            Platform.CurrentActivity.Window.SetNavigationBarColor(color);
        }
    }
}

/*
 * Maps a DriveMode to a semi-transparent color from the application's resources, where Race, Sport
 * and Eco have their own keys and any other mode uses the offline color.
 */
using System;
using System.Globalization;
using TorlaNor.Abstractions;

namespace TorlaNor.Common.Maui.Converters;

public class DriveModeToBackgroundColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is DriveMode)
        {
            DriveMode driveMode = (DriveMode)value;
            // Null marks a mode with no dedicated color, which the check below sends to the
            // offline key; a value that is not a DriveMode at all yields null.
            string? currentColorKey = driveMode switch
            {
                DriveMode.Race => "RaceColorLightTransparent",
                DriveMode.Sport => "SportColorLightTransparent",
                DriveMode.Eco => "EcoColorLightTransparent",
                _ => null
            };
            if (currentColorKey != null)
            {

                return (Color)Application.Current.Resources[currentColorKey];
            }

            return (Color)Application.Current.Resources["OfflineColorLightTransparent"];
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}

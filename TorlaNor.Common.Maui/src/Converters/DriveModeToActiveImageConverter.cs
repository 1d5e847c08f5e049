/*
 * Builds an image file name from a "Mode|base" parameter: with "Eco|eco_btn", a value of Eco gives
 * eco_btn_pressed.png and anything else gives eco_btn.png.
 */
using System;
using System.Globalization;
using TorlaNor.Abstractions;


namespace TorlaNor.Common.Maui.Converters;

public class DriveModeToActiveImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        string[] mode_image = parameter.ToString().Split('|');
        // If the mode text does not parse, expectedValue is left at default(DriveMode), so a value
        // equal to that default then counts as a match.
        Enum.TryParse(mode_image[0], out DriveMode expectedValue);

        if (value is DriveMode driveMode && driveMode == expectedValue)
        {
            return mode_image[1] + "_pressed.png";
        }

        return mode_image[1] + ".png";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

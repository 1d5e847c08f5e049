/*
 * Multi-binding converter that builds a .png name from a parameter of the form "mode|base". The
 * base gets "_pressed" when a bound DriveMode equals the parsed mode, and then a suffix taken from
 * the other bound value. If the image checker reports that the full name is missing, the name
 * without the suffix is returned.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.System;

namespace TorlaNor.Views.TuningPro.Converters;

public class DriveModeResellerToActiveImageConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var paraArr = parameter.ToString().Split('|');
        var compareDriveMode = new DriveMode();
        // If parsing fails, the mode stays at the enum's default value, so that value is what gets
        // compared.
        Enum.TryParse(paraArr[0], out compareDriveMode);

        var compareMode = "";
        var compareImagePart = "";

        foreach (var value in values)
        {
            if (value is DriveMode)
            {
                var currentDriveMode = (DriveMode)value;
                if (currentDriveMode == compareDriveMode)
                {
                    compareMode = "_pressed";
                }

            }
            else
            {
                // Each non-DriveMode value overwrites the suffix, so the last one wins; a null
                // value adds nothing.
                compareImagePart = value?.ToString().Insert(0, "_");
            }
        }
        // For example, a matching mode with "acme" and base "btn" gives "btn_pressed_acme.png".
        var title = paraArr[1] + compareMode + compareImagePart + ".png";



        var imageChecker = Application.Current.MainPage.Handler.MauiContext.Services.GetService<IImageCheckerService>();
        var imageExist = imageChecker.ImageExist(title);
        if (!imageExist)
        {

            return paraArr[1] + compareMode + ".png";
        }
        return title;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

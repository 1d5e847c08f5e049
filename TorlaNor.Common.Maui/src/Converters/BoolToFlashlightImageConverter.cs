/*
 * Maps a bool to the Source of the Image stored in the active style dictionary, under
 * FlashlightOnImage for true and FlashlightOffImage for anything else.
 */
using System;
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

public class BoolToFlashlightImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            ResourceDictionary? styles =  Helpers.StyleHelpers.GetActiveStyleDictionaryFromApp();

            string key = string.Empty;
            if (value is bool boolValue && boolValue == true)
            {
                key = "FlashlightOnImage";
            }
            else
            {
                key = "FlashlightOffImage";
            }

            return ((Image)styles[key]).Source;
        }
        catch
        {
            // Missing styles, a missing key or an entry that is not an Image all end here, giving
            // the off image even when the value was true.
            return ImageSource.FromFile("flashlight_off.png");
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

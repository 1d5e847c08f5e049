/*
 * Picks a color from the active style dictionary for a bool status, with the parameter naming the
 * on and off keys, as in "OnColor|OffColor".
 */
using System;
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace TorlaNor.Common.Maui.Converters;

public class OnOffStatusToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        
        string[] colorKey = parameter.ToString().Split('|');
        ResourceDictionary? styles =  Helpers.StyleHelpers.GetActiveStyleDictionaryFromApp();
        if (value is bool val)
        {
            // True reads the first key and false the second; a missing style dictionary or a null
            // entry falls back to white.
            return val
                ? styles?[colorKey[0]] ?? Colors.White
                : styles?[colorKey[1]] ?? Colors.White;
        }

        return Colors.White;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

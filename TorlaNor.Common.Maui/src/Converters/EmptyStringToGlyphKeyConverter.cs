using System;
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Needs a string[] parameter with at least two entries. It returns entry 0 for a null or empty
/// string and entry 1 otherwise.
/// </summary>
public class EmptyStringToGlyphKeyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null || value is string)
        {
            if (parameter is string[] parameters)
            {
                if (parameters.Length >= 2)
                {
                    if (!string.IsNullOrEmpty(value as string))
                    {
                        return parameters[1];
                    }
                    return parameters[0];
                }
            }
        }
        // Null is also returned when the value is not a string, or when the parameter is not
        // a string[] with at least two entries.
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

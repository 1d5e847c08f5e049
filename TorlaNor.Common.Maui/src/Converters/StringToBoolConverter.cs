/*
 * Turns a bound value into true only when it is a string of at least one character.
 */
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// True for a non-empty string.
/// </summary>
public class StringToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The as cast gives null for any non-string value, so a number yields false.
        return !string.IsNullOrEmpty(value as string);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

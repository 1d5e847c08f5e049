using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Needs a string[] parameter with two entries: entry 0 for false, entry 1 for true.
/// </summary>
public class BoolToGlyphKeyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool flag && parameter is string[] { Length: >= 2 } parameters)
        {
            return flag ? parameters[1] : parameters[0];
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

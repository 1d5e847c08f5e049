/*
 * Maps a bool to opacity: true gives 1.0, and false gives the number in the converter parameter,
 * parsed with invariant culture.
 */
using System;
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

public class BoolToOpacityConverter : IValueConverter
{
    private readonly double _enabled = 1.0d;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool val = (bool)value;
        string? disabledValueStr = parameter?.ToString() ?? "0";

        bool res = double.TryParse(disabledValueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out double result);

        // With no parameter, "0" is parsed, so false is fully transparent, and an unparsable
        // parameter gives 1. Example: parameter "0.4" turns false into 0.4.
        double disabled = res ? result : 1;

        return val ? _enabled : disabled;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

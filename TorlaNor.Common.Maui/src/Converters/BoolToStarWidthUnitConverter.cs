using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// True gives a star-sized grid column, false a zero-width one, so disabled items take no room.
/// </summary>
public class BoolToStarWidthUnitConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is true ? GridLength.Star : new GridLength(0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

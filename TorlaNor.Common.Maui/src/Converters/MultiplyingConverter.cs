using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Multiplies a number by the factor given as parameter (e.g. 0.5 for half the height).
/// </summary>
public class MultiplyingConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var factor = double.Parse(parameter?.ToString() ?? "1", CultureInfo.InvariantCulture);
        return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * factor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

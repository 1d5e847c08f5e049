using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// True only when none of the bound values is true (all flags off).
/// </summary>
public class MultipleBoolInverterConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values == null || !values.Any(v => v is true);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

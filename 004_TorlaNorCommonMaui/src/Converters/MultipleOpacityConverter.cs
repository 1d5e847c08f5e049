using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Full opacity when none of the bound values is true, else dimmed like a disabled row.
/// </summary>
public class MultipleOpacityConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values == null || !values.Any(v => v is true) ? 1.0 : 0.5;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

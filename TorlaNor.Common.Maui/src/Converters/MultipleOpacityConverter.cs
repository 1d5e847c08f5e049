using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Full opacity for a row MultipleBoolInverterConverter enables, else dimmed like a disabled row.
/// </summary>
public class MultipleOpacityConverter : IMultiValueConverter
{
    private readonly MultipleBoolInverterConverter _enabled = new();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)_enabled.Convert(values, targetType, parameter, culture) ? 1.0 : 0.5;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

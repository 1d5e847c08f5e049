using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// Whether a car profile row can be chosen, from its HasTuning, HasXlr and HasRx and then the
/// page's select-only mode (a product being added to an existing profile). Every row is enabled on
/// the normal page; in select-only mode a profile that already holds a tuning module and an XLR or
/// Rx product has no room for another and is disabled.
/// </summary>
public class MultipleBoolInverterConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values is not ([true, true, _, true] or [true, _, true, true]);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

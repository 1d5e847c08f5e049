/*
 * Reuses AllTrueMultiConverter and flips its result, passing the values, target type, parameter
 * and culture through unchanged.
 */
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// The negation of AllTrueMultiConverter.
/// </summary>
public class InverseAllTrueMultiConverter : IMultiValueConverter
{
    private readonly AllTrueMultiConverter _allTrue = new();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // The unboxing cast throws if the inner converter returns anything other than a bool.
        return !(bool)_allTrue.Convert(values, targetType, parameter, culture);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/*
 * Adapts a delegate supplied at construction into a one-way value converter.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace TorlaNor.Common.Maui.Converters;

public class FuncConverter : IValueConverter
{
    private readonly Func<object, object> _convertFunc;

    public FuncConverter(Func<object, object> convertFunc)
    {
        // A null delegate is rejected here, so Convert never has to check it.
        _convertFunc = convertFunc ?? throw new ArgumentNullException(nameof(convertFunc));
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only the value reaches the delegate; target type, parameter and culture are ignored.
        return _convertFunc(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

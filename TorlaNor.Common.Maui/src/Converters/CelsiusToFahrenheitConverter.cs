/*
 * Takes an int Celsius value and a TemperatureUnit from two bindings, returning the value
 * unchanged unless the unit is Fahrenheit, which converts it through TemperatureHelpers and casts
 * it to int.
 */
using System;
using System.Globalization;
using TorlaNor.Common.Helpers;
using TorlaNor.Abstractions.Types;

namespace TorlaNor.Common.Maui.Converters;

public class CelsiusToFahrenheitConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            int celsius = (int)values[0];
            TemperatureUnit unit = (TemperatureUnit)values[1];
            return unit == TemperatureUnit.Fahrenheit ? (int)TemperatureHelpers.CelsiusToFahrenheit(celsius) : celsius;
        }
        catch
        {

            // Wrong value types, fewer than two values or a null array all end here, so the
            // binding receives null.
            return null;
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

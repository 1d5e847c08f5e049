/*
 * Reduces several bound values to one bool that is true only when every value is a boxed true.
 * Example: [true, true] gives true, [true, "x"] or [true, false] gives false, and an empty array
 * gives true because the loop never runs.
 */
using System;
using System.Globalization;
using System.Linq;

namespace TorlaNor.Common.Maui.Converters;

public class AllTrueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values == null || !targetType.IsAssignableFrom(typeof(bool)))
        {
            return false;
        }

        foreach (object value in values)
        {
            bool boolTest;
            if (value is bool)
            {
                boolTest = (bool)value;
            }
            else
            {
                return false;
            }

            if (!boolTest)
            {
                return false;
            }
        }

        return true;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue
            || targetTypes.Any(t => !t.IsAssignableFrom(typeof(bool)))
           )
        {
            return null;
        }

        if (boolValue)
        {
            // One true per target type, so the returned array has one entry for each bound source.
            return targetTypes.Select(t => (object)true).ToArray();
        }

        return null;
    }
}

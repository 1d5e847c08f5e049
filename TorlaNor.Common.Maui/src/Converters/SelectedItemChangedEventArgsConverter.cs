using System;
using System.Globalization;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// A converter to parse a value to a SelectedItemChangedEvenArgs to extract the newly selected item with SelectedItemChanged event
/// </summary>
public class SelectedItemChangedEventArgsConverter : IValueConverter
{
    /// <summary>
    /// Convert a value from SelectedItemChanged event to the selected item
    /// </summary>
    /// <param name="value"><see cref="SelectedItemChangedEventArgs"/> value to convert from </param>
    /// <param name="targetType">.Net Target Type</param>
    /// <param name="parameter">Converter parameters if any</param>
    /// <param name="culture">Culture to be used in conversion</param>
    /// <returns>The newly selected item</returns>
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // value is the object from where we come, so we cast to interested type
        var event_temp = value as SelectedItemChangedEventArgs;

        // If cast fails raise exception, who knows where your sensitive data go...
        if (value is not SelectedItemChangedEventArgs)
            throw new ArgumentException("Expected SelectedItemChangedEventArgs as value", nameof(value));

        // The type check above guarantees the cast succeeded. SelectedItem itself may be null, for
        // example when the selection is cleared, and is returned as is.
        return event_temp!.SelectedItem;
    }

    /// <summary>
    /// Not implemented Convert back method
    /// </summary>
    /// <param name="value">Value to convert back</param>
    /// <param name="targetType">.Net Target Type</param>
    /// <param name="parameter">Converter parameters if any</param>
    /// <param name="culture">Culture to be used in conversion</param>
    /// <returns>The value converted back</returns>
    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

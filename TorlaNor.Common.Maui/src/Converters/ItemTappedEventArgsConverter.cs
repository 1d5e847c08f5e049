using System;
using System.Globalization;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// A converter to parse a value to a TappedEventArgs to extract the item tapped with ItemTapped event
/// </summary>
public class ItemTappedEventArgsConverter : IValueConverter
{
    /// <summary>
    /// Convert a value from ItemTapped event  to the item tapped
    /// </summary>
    /// <param name="value"><see cref="ItemTappedEventArgs"/> value to convert from </param>
    /// <param name="targetType">.Net Target Type</param>
    /// <param name="parameter">Converter parameters if any</param>
    /// <param name="culture">Culture to be used in conversion</param>
    /// <returns>The item tapped</returns>
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // value is the object from where we come, so we cast to interested type
        var event_temp = value as ItemTappedEventArgs;

        // If cast fails raise exception, who knows where your sensitive data go...
        if (value is not ItemTappedEventArgs)
            throw new ArgumentException("Expected TappedEventArgs as value", nameof(value));

        // The type check above guarantees the cast succeeded, so the null-forgiving operator
        // cannot hide a null here. A null value fails that check and throws instead of reaching
        // this line.
        return event_temp!.Item;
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
        // One-way converter: binding this in TwoWay mode throws as soon as the target pushes a
        // value back.
        throw new NotImplementedException();
    }
}

using System;
using System.Globalization;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// A converter to parse a value to a TextChangedEventArgs to extract the new text value. This
/// converter can be used to the TextChanged event of the Entry element in xamarin forms.
/// For example, usage in axml file:\n.
/// xmlns:converters="clr-namespace:TorlaNor.Common.Maui.Converters;assembly=TorlaNor.Common.Maui"\n
/// <pages:ContentPageBase.Resources>
/// <!--converters-->
/// <converters:TextChangedEventArgsConverter x:Key="TextChangedEventArgsConverter"/>
/// </pages:ContentPageBase.Resources>
/// <Entry Placeholder="Date or Week" TextChanged="OnEntryChanged"/>
/// </summary>
public class TextChangedEventArgsConverter : IValueConverter
{
    /// <summary>
    /// Convert a value from TextChanged event  to its new text value
    /// </summary>
    /// <param name="value"><see cref="TextChangedEventArgs"/> value to convert from  </param>
    /// <param name="targetType">.Net Target Type</param>
    /// <param name="parameter">Converter parameters if any</param>
    /// <param name="culture">Culture to be used in conversion</param>
    /// <returns>The new text value </returns>
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // value is the object from where we come, so we cast to interested type
        var event_temp = value as TextChangedEventArgs;

        // If cast fails raise exception, who knows where your sensitive data go...
        if (value is not TextChangedEventArgs)
            throw new ArgumentException("Expected TextChangedEventArgs as value", nameof(value));

        // The type check above guarantees the cast succeeded; NewTextValue is returned as given,
        // including null.
        return event_temp!.NewTextValue;
    }

    /// <summary>
    /// Not implemented Convert back method
    /// </summary>
    /// <param name="value">Value to convert back</param>
    /// <param name="targetType">.Net Target Type</param>
    /// <param name="parameter">Converter parameters if any</param>
    /// <param name="culture">Culture to be used in conversion</param>
    /// <returns>The value converted back </returns>
    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

using System.Globalization;


namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// This converter changes the opacity of an UI element based on the input value.
/// The opacity value is configurable and should symbolize an UI elements state(active, disabled)
/// </summary>
public class StringToOpacityConverter : IValueConverter
{
    /// <summary>
    /// Non-empty strings always give full opacity; only the disabled level can be set through the
    /// parameter.
    /// </summary>
    private readonly double opacityEnabled = 1;
    /// <summary>
    /// Convert definition
    /// </summary>
    /// <param name="value">Input value</param>
    /// <param name="targetType">Target type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <returns>Converted value</returns>
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // A non-string value throws here because nothing catches it. A null value is treated as
        // empty.
        var inputValue = (string)value;

        // Only a boxed double is used as the parameter. A string such as "0.3" from XAML is
        // ignored, and the default 0.1 applies.
        var opacityDisabled = parameter is double d ? d : 0.1;

        return string.IsNullOrEmpty(inputValue) ? opacityDisabled : opacityEnabled;
    }

    /// <summary>
    /// ConvertBack not implemented
    /// </summary>
    /// <param name="value">Input value</param>
    /// <param name="targetType">Target type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <returns>Converted value</returns>
    /// <exception cref="NotImplementedException">Not Implemented</exception>
    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

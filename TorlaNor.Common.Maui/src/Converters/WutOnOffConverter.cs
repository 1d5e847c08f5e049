using System.Globalization;
using TorlaNor.Abstractions;


namespace TorlaNor.Common.Maui.Converters;

/// <summary>
///  This converter changes the opacity of the WutOnName and WutOffName labels in the EditPower
///  Diagram depending on the selected WUT mode.
/// </summary>
public class WutOnOffConverter : IValueConverter
{
    private readonly double _invisible = 0;
    private readonly double _visible = 1;
    /// <summary>
    /// Converts the value of the form into a double
    /// </summary>
    /// <param name="value">The current user mode</param>
    /// <param name="targetType">Type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <returns>0 if WUT On is chosen, else 1 is returned.</returns>
    public object Convert(object value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // WUT On mode gives the invisible opacity, all other modes give the visible opacity
        return value.ToString() != DriveMode.WutOn.ToString() ? _visible : _invisible;
    }
    /// <summary>
    /// NotImplementedException
    /// </summary>
    /// <param name="value">value</param>
    /// <param name="targetType">Type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <exception cref="NotImplementedException">NotImplementedException</exception>
    /// <returns>NotImplementedException</returns>
    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

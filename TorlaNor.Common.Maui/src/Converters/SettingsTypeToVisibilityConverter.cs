using System;
using System.Globalization;
using TorlaNor.Common.Types;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Returns a bool that is true only when the bound SettingsType equals the parameter. The
    /// parameter must be a boxed SettingsType, because a string from XAML fails the cast and yields
    /// false.
    /// </summary>
    public class SettingsTypeToVisibilityConverter : IValueConverter
    {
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
            try
            {
                // A null value or parameter makes the unboxing throw; the catch turns that into
                // false, hiding the element.
                SettingsType sValue = (SettingsType)value;
                SettingsType pValue = (SettingsType)parameter;
                return sValue == pValue;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// ConvertBack not implemented
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Converted value</returns>
        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            throw new NotImplementedException();
        }
    }
}

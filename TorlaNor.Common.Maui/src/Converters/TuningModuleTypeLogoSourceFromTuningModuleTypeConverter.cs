using System;
using System.Globalization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Converter to convert a given tuning module type to a tuning module type specific
    /// ui logo image file name
    /// </summary>
    public class TuningModuleTypeLogoSourceFromTuningModuleTypeConverter : IValueConverter
    {
        /// <summary>
        /// Convert the give TuningModuleType to a specific image resource string
        /// </summary>
        /// <param name="value">TuningModuleType</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">"dark" for the dark logo version</param>
        /// <param name="culture">UNUSED</param>
        /// <returns>The specific image resource string for the used TuningModuleType</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            try
            {
                // The "dark" match ignores case. Any other parameter, or none, selects the light
                // logo.
                bool isDarkVersion = parameter != null && parameter is string && (parameter as string)!.ToLower() == "dark";

                // A null or non-TuningModuleType value throws on unboxing and falls back to the
                // default logo.
                return TuningLogoImageSourceHelper.TuningLogoImageSource((TuningModuleType)value, isDarkVersion);
            }
            catch (Exception) {
                // ignore
            }
            return TuningLogoImageSourceHelper.DefaultLogoImage;
        }

        /// <summary>
        /// Not implemented Convert back method
        /// </summary>
        /// <param name="value">The input value</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">UNUSED</param>
        /// <param name="culture">UNUSED</param>
        /// <exception cref="NotImplementedException">We can not find the right TuningModuleType for the input resource value</exception>
        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            throw new NotImplementedException();
        }
    }
}

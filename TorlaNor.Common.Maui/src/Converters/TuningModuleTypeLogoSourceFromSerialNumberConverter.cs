using System;
using System.Globalization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Common.Helpers;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Converter to convert a given tuning module serial number to a tuning module type specific
    /// ui logo image file name
    /// </summary>
    public class TuningModuleTypeLogoSourceFromSerialNumberConverter : IValueConverter
    {

        /// <summary>
        /// Convert the given tuning module serial number to a specific image resource string
        /// </summary>
        /// <param name="value">Tuning module serial number</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">"dark" for the dark logo version</param>
        /// <param name="culture">UNUSED</param>
        /// <returns>The specific image resource string for the used TuningModuleType</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            try
            {
                // The "dark" match ignores case, so "Dark" also selects the dark logo. Any other
                // parameter selects the light one.
                bool isDarkVersion = parameter != null && parameter is string && (parameter as string)!.ToLower() == "dark";

                return TuningLogoImageSourceHelper.TuningLogoImageSource(Gen2TypeResolver.GetGtsModuleTypeFromSerialNumber((string)value), isDarkVersion);
            }
            catch(Exception) {
                // ignore
            }
            // Reached only when the cast or the resolver throws.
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

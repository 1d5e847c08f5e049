using System;
using System.Globalization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Converter to convert a given tuning module serial number to a tuning module type specific
    /// ui logo style
    /// </summary>
    public class TuningModuleTypeLogoFromSerialNumberConverter : IValueConverter
    {
        /// <summary>
        /// Convert the given tuning module serial number to a specific logo style resource
        /// </summary>
        /// <param name="value">Tuning module serial number</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">UNUSED</param>
        /// <param name="culture">UNUSED</param>
        /// <returns>The specific style resource for the used TuningModuleType</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Outside the try block, so a failure to get the style dictionary reaches the caller,
            // unlike resolver errors.
            var resourceDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();
            try
            {
                // A non-string value or a resolver exception is caught and the GtsIcon style is
                // used.
                TuningModuleType type = Gen2TypeResolver.GetGtsModuleTypeFromSerialNumber((string)value);
                switch (type)
                {
                    case TuningModuleType.RS:
                        return (Style)resourceDictionary["RsIcon"];
                    case TuningModuleType.GTSBlack:
                        return (Style)resourceDictionary["GtsBlackIcon"];
                    case TuningModuleType.GTS:
                        return (Style)resourceDictionary["GtsIcon"];
                    default:
                        break;
                }
            }
            catch { }

            return (Style)resourceDictionary["GtsIcon"];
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

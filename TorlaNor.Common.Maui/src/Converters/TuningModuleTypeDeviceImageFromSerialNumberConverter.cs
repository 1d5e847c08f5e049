using System;
using System.Globalization;
using TorlaNor.Common.Helpers;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Converter to convert a given tuning module serial number to a tuning module type specific
    /// ui device image file name
    /// </summary>
    public class TuningModuleTypeDeviceImageFromSerialNumberConverter : IValueConverter
    {
        /// <summary>
        /// Convert the given tuning module serial number to a specific image resource string
        /// </summary>
        /// <param name="value">Tuning module serial number</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">UNUSED</param>
        /// <param name="culture">UNUSED</param>
        /// <returns>The specific image resource string for the used TuningModuleType</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            try
            {
                // Any failure, such as a null or non-string value or a resolver exception, is
                // swallowed and the GTS device image is used.
                TuningModuleType type = Gen2TypeResolver.GetGtsModuleTypeFromSerialNumber((string)value);
                switch (type)
                {
                    case TuningModuleType.RS:
                        return "rs_device.png";
                    case TuningModuleType.GTSBlack:
                        return "gts_black_device.png";
                    case TuningModuleType.GTS:
                        return "gts_device.png";
                    // Unlisted module types fall through to the same GTS image as the failure
                    // path.
                    default:
                        break;
                }
            }
            catch { }

            return "gts_device.png";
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

using System;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Converter for GTS and RS serial numbers to the appropriate device icon.
    /// </summary>
    public class SerialNumberToDeviceIconConverter : IValueConverter
    {
        /// <summary>
        /// Convert the provided GTS or RS serial number to the appropriate device icon.
        /// </summary>
        /// <param name="value">Input GTS/RS serial number.</param>
        /// <param name="targetType">Target type, unused.</param>
        /// <param name="parameter">Conversion parameter, unused.</param>
        /// <param name="culture">Culture, unused.</param>
        /// <returns>Device icon associated with the array.</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Looked up before the try block, so a failure to get the style dictionary is not
            // swallowed and propagates to the caller.
            var resourceDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();
            try
            {
                // Extract serial number
                string serialNumber = (string)value;

                // Resolves the validator through the current page's handler services. Before the
                // page has a handler this chain throws, and the catch falls back to the GTS icon.
                ISerialNumberValidatorResult validatorResult = Application.Current!.MainPage!.Handler!.MauiContext!.Services!.GetService<ISerialNumberValidatorService>()!.CheckTorlaNorSerialNumber(serialNumber);

                // Look for a TuningSerialNumberValidationResult
                TuningSerialNumberValidationResult? tuningValidatorResult = validatorResult as TuningSerialNumberValidationResult;
                if (tuningValidatorResult != null)
                {
                    // GTS and any unlisted tuning module type share the GtsIcon style.
                    switch (tuningValidatorResult.TuningModuleType)
                    {
                        case TuningModuleType.RS:
                            return (Style)resourceDictionary["RsIcon"];

                        case TuningModuleType.GTSBlack:
                            return (Style)resourceDictionary["GtsBlackIcon"];

                        case TuningModuleType.GTS:
                            return (Style)resourceDictionary["GtsIcon"];

                        default:
                            return (Style)resourceDictionary["GtsIcon"];
                    }
                }

                // Look for a XlrSerialNumberValidationResult+
                XlrSerialNumberValidationResult? xlrValidatorResult = validatorResult as XlrSerialNumberValidationResult;
                // Only reached when the result is not a tuning result. Any other result type drops
                // to the GtsIcon default after the try block.
                if (xlrValidatorResult != null)
                {
                    // Only generation V5 gets its own icon; every other XLR generation uses
                    // XlrIcon.
                    if (xlrValidatorResult.ModuleGeneration == ModuleGenerationVersion.V5)
                    {
                        return (Style)resourceDictionary["Xlr5Icon"];
                    }

                    return (Style)resourceDictionary["XlrIcon"];
                }
            }
            catch (Exception)
            {
                // Ignore Conversion Errors
            }

            // Default to the standard GTS icon
            return (Style)resourceDictionary["GtsIcon"];
        }


        /// <summary>
        /// Not implemented Convert back method.
        /// </summary>
        /// <param name="value">Value to convert back.</param>
        /// <param name="targetType">Target type, unused.</param>
        /// <param name="parameter">Converter parameters, unused.</param>
        /// <param name="culture">Culture, unused.</param>
        /// <returns>The value converted back</returns>
        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            //in our case, we won't need back. we MIGHT need this if we do a picker for example
            return null;
        }
    }
}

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
    /// Converter for XLR serial number to the appropriate device icon.
    /// </summary>
    public class SerialNumberToXlrGenTypeDeviceIconConverter : IValueConverter
    {
        /// <summary>
        /// Convert the provided XLR serial number to the appropriate device icon.
        /// </summary>
        /// <param name="value">Input XLR serial number.</param>
        /// <param name="targetType">Target type, unused.</param>
        /// <param name="parameter">Conversion parameter, unused.</param>
        /// <param name="culture">Culture, unused.</param>
        /// <returns>Device icon associated with the array.</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Outside the try block, so a failure to get the style dictionary is thrown to the
            // caller rather than defaulted.
            var resourceDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();
            try
            {
                // Extract serial number
                string serialNumber = (string)value;

                // Any failure here, including a null or non-string value, is caught and falls back
                // to the XlrDevice style.
                ISerialNumberValidatorResult validatorResult = Application.Current!.MainPage!.Handler!.MauiContext!.Services!.GetService<ISerialNumberValidatorService>()!.CheckTorlaNorSerialNumber(serialNumber);

                // Only generation V1 maps to XlrDevice; every other generation maps to
                // XlrController.
                return validatorResult.ModuleGeneration == ModuleGenerationVersion.V1 ? (Style)resourceDictionary["XlrDevice"] : (Style)resourceDictionary["XlrController"];
            }
            catch (Exception)
            {
                // Ignore Conversion Errors
            }

            // Default to a Xlr1
            return (Style)resourceDictionary["XlrDevice"];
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

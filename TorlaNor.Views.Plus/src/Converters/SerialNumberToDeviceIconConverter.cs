/*
 * Maps a serial-number string to an icon Style held in the app's first merged resource dictionary.
 * A validator service resolved from the Prism container checks the serial, and the result's
 * concrete type picks the icon family: the tuning module type for tuning results, or the module
 * generation for Xlr results. Any exception, or a result of neither type, yields the GtsIcon
 * style.
 */
using Prism.Ioc;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Models;
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;

namespace TorlaNor.Views.Plus.Converters
{
    public class SerialNumberToDeviceIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Read before the try so the catch can use it, which means an exception here is not
            // caught; the first merged dictionary must hold every key used below.
            var resourceDict = Application.Current.Resources.MergedDictionaries.ToArray()[0];

            string serialNumber = null;
            ISerialNumberValidatorService serialNumberValidatorService = null;
            ISerialNumberValidatorResult serialNumberValidatorResult = null;
            TuningSerialNumberValidationResult tuningValidatorResult = null;
            XlrSerialNumberValidationResult xlrValidatorResult = null;

            try
            {
                // A non-string value throws InvalidCastException here, which the catch turns into
                // GtsIcon.
                serialNumber = (string)value;
                serialNumberValidatorService = ContainerLocator.Container.Resolve<ISerialNumberValidatorService>();
                serialNumberValidatorResult = serialNumberValidatorService.CheckTorlaNorSerialNumber(serialNumber);
                // The as-casts give null on a type mismatch, so at most one branch below runs,
                // with the tuning result checked first.
                tuningValidatorResult = serialNumberValidatorResult as TuningSerialNumberValidationResult;
                xlrValidatorResult = serialNumberValidatorResult as XlrSerialNumberValidationResult;

                if (tuningValidatorResult != null)
                {
                    switch (tuningValidatorResult.TuningModuleType)
                    {
                        case TuningModuleType.TuningRs:
                            return (Style)resourceDict["RsIcon"];
                        case TuningModuleType.Gts:
                            return (Style)resourceDict["GtsIcon"];
                        case TuningModuleType.GtsBlack:
                            return (Style)resourceDict["GtsBlackIcon"];
                        // Tuning types not listed fall back to GtsIcon.
                        default:
                            return (Style)resourceDict["GtsIcon"];
                    }
                }

                if (xlrValidatorResult != null)
                {
                    // ModuleGen2 gives Xlr5Icon, and every other generation gives XlrIcon.
                    if (xlrValidatorResult.ModuleGeneration == ModuleGenerationVersion.ModuleGen2)
                        return (Style)resourceDict["Xlr5Icon"];
                    else
                        return (Style)resourceDict["XlrIcon"];
                }
            }
            catch (Exception)
            {
                return (Style)resourceDict["GtsIcon"];
            }

            // Reached when the result is neither a tuning nor an Xlr result, including a null
            // result.
            return (Style)resourceDict["GtsIcon"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always null, so the binding only converts one way.
            return null;
        }
    }
}

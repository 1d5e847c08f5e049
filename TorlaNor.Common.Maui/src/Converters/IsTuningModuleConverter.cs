/*
 * Returns true only when the bound value is ModuleTypes.Tuning; any other module type, null or
 * non-ModuleTypes value gives false, and back-conversion throws.
 */
using System;
using System.Globalization;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters;

    public class IsTuningModuleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ModuleTypes moduleType)
            {
                return moduleType == ModuleTypes.Tuning;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

/*
 * Compares two bound DriveMode values, the first as current and the second as active, returning
 * true only when both are DriveMode and equal, such as Eco and Eco.
 */
using System;
using System.Globalization;
using TorlaNor.Abstractions;

namespace TorlaNor.Common.Maui.Converters;

public class DriveModeEnumToBoolConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        DriveMode current;
        DriveMode active;
        try
        {
            if (values[0] is DriveMode driveMode)
            {
                current = driveMode;
                if (values[1] is DriveMode mode)
                {
                    active = mode;
                    return current.Equals(active);
                }
            }
        }
        catch (Exception e){}

        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}

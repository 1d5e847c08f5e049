/*
 * Returns false only when both bound values are DriveMode and equal, so a missing or non-DriveMode
 * value reads as true.
 */
using System;
using System.Globalization;
using TorlaNor.Abstractions;


namespace TorlaNor.Common.Maui.Converters;

public class DriveModeEnumToBoolInvertedConverter : IMultiValueConverter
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
                    return !current.Equals(active);
                }
            }
        }
        catch (Exception e){}

        // Exceptions from indexing a short or null array also end with this true.
        return true;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}

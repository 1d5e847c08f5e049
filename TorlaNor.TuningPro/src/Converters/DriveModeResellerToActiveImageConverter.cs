/*
 * Picks the image file name for a drive-mode button from a multi-binding and a "mode|baseName"
 * parameter. The name gets a "_pressed" suffix when a bound DriveMode equals the parsed mode, then
 * a reseller suffix taken from the other bound value. It falls back to the name without the
 * reseller suffix when the image checker reports that file missing.
 */
using System;
using System.Globalization;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.System;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;

namespace TorlaNor.TuningPro.Converters
{
    /// <summary>
    /// Shows the current active drive mode.
    /// </summary>
    public class DriveModeResellerToActiveImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string[] parameters = parameter.ToString().Split('|');
            // If the first part does not parse, driveMode keeps the enum's default value.
            Enum.TryParse<DriveMode>(parameters[0], out DriveMode driveMode);
            string active = "";
            string reseller = "";

            foreach (var value in values)
            {
                if (value is DriveMode)
                {
                    DriveMode obj = (DriveMode)value;
                    if (obj == driveMode)
                        active = "_pressed";
                }
                else
                    reseller = value?.ToString().Insert(0,"_");
            }

            // A null reseller adds nothing to the name. For example, base "icon" with a matching
            // mode and reseller 5 gives "icon_pressed_5.png", or "icon_pressed.png" if that file
            // is absent.
            string match = parameters[1] + active + reseller + ".png";
            if (PrismApplicationBase.Current.Container.Resolve<IImageCheckerService>().ImageExist(match) == false)
                return parameters[1] + active + ".png";

            return match;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

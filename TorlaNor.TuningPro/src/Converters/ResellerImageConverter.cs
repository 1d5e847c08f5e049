using System;
using System.Globalization;
using TorlaNor.Abstractions.System;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;

namespace TorlaNor.TuningPro.Converters
{
    /// <summary>
    /// Shows a specific image depending on the parameter (the base image name) and the value (the current reseller ID),
    /// e.g. title_black_{resellerId}.png, falling back to the base image if no such image exists.
    /// </summary>
    public class ResellerImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string baseImage = "title_black";
            try
            {
                if (parameter != null)
                {
                    baseImage = parameter.ToString();
                }

                // A null reseller skips the suffix, so only the base image itself is checked.
                string match = value != null ? $"{baseImage}_{value}.png" : $"{baseImage}.png";
                return PrismApplicationBase.Current.Container.Resolve<IImageCheckerService>().ImageExist(match) == false ? $"{baseImage}.png" : match;
            }
            catch
            {
                // Any failure, including resolving the image checker, falls back to the base
                // image, e.g. "title_black.png".
                return $"{baseImage}.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Value converter that builds "<base>_<value>.png", where the base comes from the converter
 * parameter or defaults to "title_black". For example, base "logo" with value "acme" gives
 * "logo_acme.png", and a null value gives "logo.png". A name that the image checker reports
 * missing, or any exception, yields "<base>.png".
 */
using System;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions.System;
using Microsoft.Extensions.DependencyInjection;

namespace TorlaNor.Views.TuningPro.Converters
{
    public class ResellerSpecificImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var titleBase = "title_black";
            try
            {
                if (parameter != null)
                {
                    // The base is set before the lookup, so the fallback paths use the parameter's
                    // base.
                    titleBase = parameter.ToString();
                }
                string title = value == null ? titleBase + ".png" : $"{titleBase}_{value}.png";
                var imageChecher = Application.Current.MainPage.Handler.MauiContext.Services.GetService<IImageCheckerService>();
                var imageExist = imageChecher.ImageExist(title);
                if (imageExist)
                {
                    return title;
                }
                else
                {
                    return titleBase + ".png";
                }
            }
            catch
            {
                return titleBase + ".png";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

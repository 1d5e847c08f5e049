/*
 * Value converter that maps a bound value to an image name: "demo" gives "demo_sign.png", any
 * other string gives "title_black_<value>.png", and anything else gives "title_black.png". An
 * image checker service verifies the name, and a missing image or any exception falls back to
 * "title_black.png".
 */
using System;
using Microsoft.Maui.Controls;
using System.Globalization;
using TorlaNor.Abstractions.System;
using Microsoft.Extensions.DependencyInjection;

namespace TorlaNor.Views.TuningPro.Converters
{
    public class ResellerImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            var titleBase = "title_black";
            string title;
            try
            {
                switch (value)
                {
                    // This case must stay above the general string case, or "demo" would become
                    // "title_black_demo".
                    case "demo":
                        title = "demo_sign";
                        break;
                    case string res:
                        title = $"{titleBase}_{res}";
                        break;
                    default:
                        title = titleBase;
                        break;
                }

                title += ".png";

                // The service is resolved from the main page's handler at conversion time, so
                // conversion before the page has a handler throws and hits the catch.
                var imageChecher = Application.Current.MainPage.Handler.MauiContext.Services.GetService<IImageCheckerService>();
                var imageExist = imageChecher.ImageExist(title);
                if (imageExist)
                {
                    return title;
                }
                else
                {
                    // This also applies when "demo_sign.png" is missing.
                    return titleBase + ".png";
                }
            }
            catch
            {
                return titleBase + ".png";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

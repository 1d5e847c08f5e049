/*
 * Hidden-by-default image aligned top and end with a margin of 5, styled from the application's
 * DemoImage resource when an application exists.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TorlaNor.Views.TuningPro.Controls
{
    public class DemoImage : Image
    {
        public DemoImage()
        {
            Margin = 5;
            HorizontalOptions = LayoutOptions.End;
            VerticalOptions = LayoutOptions.Start;
            IsVisible = false;
            Style = Application.Current?.Resources["DemoImage"] as Style;
        }
    }
}

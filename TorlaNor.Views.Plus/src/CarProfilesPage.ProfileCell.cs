/*
 * Builds in code the list cell for one car profile. The cell holds a rounded, bordered frame with
 * a circular avatar, the profile name and an icon for each module the profile has, with a delete
 * button beside the frame. Most bindings resolve against the profile item the cell displays. The
 * delete button's command and visibility, and the last input of the state binding, use source:
 * this to reach the page's own BindingContext. Styles and converters are looked up by key, first
 * in the page's resources and then in the application's.
 */
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{

    public partial class CarProfilesPage : BaseContentPage
    {
        private ViewCell CreateCarProfileCell()
        {
            var carProfileCell = new ViewCell();
            // Enabled state here and row opacity below use the same four inputs, so both update
            // whenever a module flag or the page's select-only mode changes.
            carProfileCell.SetBinding(Cell.IsEnabledProperty, CreateProfileStateBinding("MultipleBoolInverterConverter"));

            var rowLayout = new StackLayout
            {
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Horizontal
            };
            rowLayout.SetBinding(VisualElement.OpacityProperty, CreateProfileStateBinding("MultipleOpacityConverter"));

            var carProfileFrame = new Frame
            {
                StyleId = "CarProfileFrame",
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(1),
                BackgroundColor = Colors.Transparent,
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 1000
            };
            // The border colour follows the app theme: black under the light theme and gray under
            // the dark theme.
            carProfileFrame.SetAppThemeColor(Frame.BorderColorProperty, Colors.Black, Colors.Gray);

            var frameLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var avatarImage = new Image
            {
                StyleId = "AvatarImage",
                Margin = new Thickness(10),
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Clip = new EllipseGeometry
                {
                    Center = new Point(30, 30),
                    RadiusX = 30,
                    RadiusY = 30
                }
            };
            avatarImage.SetBinding(Image.SourceProperty, new Binding("Image"));
            // Width follows the image's own HeightRequest, keeping it 60 by 60. With the ellipse
            // clip centred at (30, 30) and radius 30, that gives a full circle, so changing the
            // height means changing the clip geometry too.
            avatarImage.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(VisualElement.HeightRequest), source: avatarImage));
            frameLayout.Children.Add(avatarImage);

            var detailsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };

            var profileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStaticResource<Style>("NormalLabel")
            };
            profileNameLabel.SetBinding(Label.TextProperty, new Binding("ProfileName"));
            detailsLayout.Children.Add(profileNameLabel);

            var moduleIconsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var tuningImage = new Image { Aspect = Aspect.AspectFit };
            tuningImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasTuning"));
            // The Style is bound, not the Source, so the converter turns the tuning product's
            // serial number into a Style that supplies the logo. Visibility is bound separately to
            // HasTuning.
            tuningImage.SetBinding(VisualElement.StyleProperty, new Binding(
                "RegisteredTuningProduct.SerialNumber",
                converter: FindStaticResource<IValueConverter>("TuningModuleTypeLogoFromSerialNumberConverter")));
            moduleIconsLayout.Children.Add(tuningImage);

            var xlrImage = new Image();
            xlrImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasXlr"));
            xlrImage.Style = FindStaticResource<Style>("XlrIcon");
            moduleIconsLayout.Children.Add(xlrImage);

            var rxImage = new Image();
            rxImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasRx"));
            rxImage.Style = FindStaticResource<Style>("RxIcon");
            moduleIconsLayout.Children.Add(rxImage);

            detailsLayout.Children.Add(moduleIconsLayout);
            frameLayout.Children.Add(detailsLayout);
            carProfileFrame.Content = frameLayout;
            rowLayout.Children.Add(carProfileFrame);

            var deleteButton = new ImageButton();
            // The cell's BindingContext is the profile item, so source: this is needed to reach
            // the page view model's command. The next binding passes the profile's Id as the
            // command parameter.
            deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteCarProfileCommand", source: this));
            deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("Id"));
            // The delete button is shown only while the page's SelectOnlyProfileMode is false,
            // after inversion by the converter.
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "BindingContext.SelectOnlyProfileMode",
                converter: FindStaticResource<IValueConverter>("InverseBoolConverter"),
                source: this));
            deleteButton.Style = FindStaticResource<Style>("DeleteCarProfileButtonImage");
            rowLayout.Children.Add(deleteButton);

            carProfileCell.View = rowLayout;
            return carProfileCell;
        }

        /// <summary>
        /// Combines the profile's three module flags with the page's SelectOnlyProfileMode, in that
        /// order, and passes them to the multi-value converter found under converterKey.
        /// </summary>
        private MultiBinding CreateProfileStateBinding(string converterKey)
        {
            return new MultiBinding
            {
                Converter = FindStaticResource<IMultiValueConverter>(converterKey),
                Bindings =
                {
                    new Binding("HasTuning"),
                    new Binding("HasXlr"),
                    new Binding("HasRx"),
                    new Binding("BindingContext.SelectOnlyProfileMode", source: this)
                }
            };
        }

        /// <summary>
        /// Page resources shadow application resources with the same key. Returns null when the key
        /// is found in neither place or the value is not a T, and callers assign that result
        /// directly.
        /// </summary>
        private T FindStaticResource<T>(string key) where T : class
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as T;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as T;
            }

            return null;
        }
  }
}

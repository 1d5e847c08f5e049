/*
 * Builds, in code rather than XAML, the row template for a list of car profiles: an image beside a
 * bold name, a serial number line and XLR/RX option tags. Every value comes from a binding path
 * named after ICarProfile members, so each row shows whatever item is its binding context, and
 * boolean flags hide the parts a profile lacks.
 */
using TorlaNor.Data.Abstractions.Data;
using Microsoft.Maui.Controls;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesPage
    {
        private static DataTemplate CreateCarProfileItemTemplate()
        {
            // The factory runs for each row the list creates, so no controls are shared between
            // rows.
            return new DataTemplate(() =>
            {
                var profileImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    WidthRequest = 64,
                    HeightRequest = 64
                };
                profileImage.SetBinding(Image.SourceProperty, nameof(ICarProfile.Image));

                var profileNameLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold
                };
                profileNameLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.ProfileName));

                var serialNumberLabel = new Label();
                // The dotted path reads SerialNumber from the nested tuning product, and the next
                // binding shows this label only when HasTuning is true.
                serialNumberLabel.SetBinding(Label.TextProperty,
                    $"{nameof(ICarProfile.RegisteredTuningProduct)}.{nameof(IRegisteredProduct.SerialNumber)}");
                serialNumberLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ICarProfile.HasTuning));

                var xlrLabel = new Label { Text = "XLR" };
                xlrLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ICarProfile.HasXlr));

                var rxLabel = new Label { Text = "RX" };
                rxLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ICarProfile.HasRx));

                // Hidden tags take no space in this horizontal row, so a profile with only RX
                // shows just that tag.
                var optionsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { xlrLabel, rxLabel }
                };

                var textLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children = { profileNameLabel, serialNumberLabel, optionsLayout }
                };

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10),
                    Children = { profileImage, textLayout }
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(ICarProfile.Id));
                itemLayout.GestureRecognizers.Add(tapGesture);

                // Wrapping the layout in a ViewCell makes the template yield a Cell, which
                // ListView item templates require.
                return new ViewCell { View = itemLayout };
            });
        }
    }
}

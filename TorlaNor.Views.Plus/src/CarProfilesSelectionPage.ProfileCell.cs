/*
 * Builds the list-cell template for the car profile selection page in code.
 * CreateCarProfileTemplate wraps CreateCarProfileCell in a DataTemplate, so each profile item gets
 * its own cell whose controls bind to the item's image, name and description. Tapping the image
 * runs the page view model's selection command with that item. Styles are looked up by key, first
 * in page resources and then in application resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using Prism.Navigation;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesSelectionPage : BaseContentPage
    {
        #region Inits
        #endregion

        #region Properties
        #endregion

        #region Methods
        private DataTemplate CreateCarProfileTemplate()
        {
            // Passing the method as a factory gives each realized item a new cell, so rows share
            // no controls.
            return new DataTemplate(CreateCarProfileCell);
        }

        private ViewCell CreateCarProfileCell()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0, 0, 0, 40)
            };

            var imageButton = new ImageButton();
            // The source is the page, so the path reaches the page's BindingContext rather than
            // the cell's own context, which is the profile.
            imageButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.CarProfileSelectedCommand", source: this));
            // The "." path binds the whole item, so the command receives the profile itself.
            imageButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            imageButton.SetBinding(ImageButton.SourceProperty, new Binding(nameof(ICarProfile.Image)));
            imageButton.Style = FindStyle("CarProfileSelectionImageButton");
            grid.Children.Add(imageButton);

            // InputTransparent on the layout and both labels lets taps through to the image button
            // beneath them in the same grid cell.
            var textLayout = new StackLayout
            {
                Padding = new Thickness(10),
                InputTransparent = true,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                InputTransparent = true,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStyle("TitleLabelLight")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(ICarProfile.ProfileName)));
            textLayout.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                InputTransparent = true,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStyle("NormalLabelLight")
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(ICarProfile.Description)));
            textLayout.Children.Add(descriptionLabel);

            grid.Children.Add(textLayout);

            return new ViewCell
            {
                View = grid
            };
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application resources for the same key. A non-Style value
            // returns null at once, and a missing key ends in null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;

            return null;
        }
        #endregion

        #region Event Handlers
        #endregion

        #region Commands
        #endregion
    }
}

/*
 * Builds the page that lists car profiles and constructs each list row in code instead of XAML.
 * The constructor runs the XAML setup, stores a simple profile template in the page resources,
 * gives both orientation list views a row factory, and only then assigns the view model. Each row
 * binds to one profile item for its avatar, name, reseller image and Id. It also reads page-level
 * state through bindings whose source is the element named CarProfilesPageReference. Converters
 * and styles are looked up by key, first in the page resources and then in the application
 * resources.
 */
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.ViewModels.TuningPro;
using ImageButton = Microsoft.Maui.Controls.ImageButton;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesPage : BaseContentPage
    {
        public CarProfilesPage(CarProfilesPageViewModel viewModel)
        {
            // This must run first because it creates the named list views and the resources that
            // the following lines use.
            InitializeComponent();

            // Stores a plain template, with image, name, tag and Id, under a resource key. The
            // list views below do not use it; they get the richer cell from CreateCarProfileCell.
            this.Resources["CarProfileTemplate"] = CreateCarProfileTemplate();
            // Both orientation templates list the profiles with the same row.
            this.CarProfilesListView.ItemTemplate = new DataTemplate(CreateCarProfileCell);
            this.CarProfilesListViewLandscape.ItemTemplate = new DataTemplate(CreateCarProfileCell);

            // This is assigned last, so the page-level bindings in each row resolve against this
            // view model once the rows are created.
            this.BindingContext = viewModel;
        }

        private static DataTemplate CreateCarProfileTemplate()
        {
            // Each time the template is used, the lambda builds a new set of views whose bindings
            // resolve against the item's BindingContext.
            return new DataTemplate(() =>
            {
                var image = new Image();
                image.SetBinding(Image.SourceProperty, nameof(ICarProfile.Image));

                var profileNameLabel = new Label();
                profileNameLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.ProfileName));

                var tagLabel = new Label();
                tagLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.Tag));

                var idLabel = new Label();
                idLabel.SetBinding(Label.TextProperty, nameof(ICarProfile.Id));

                return new StackLayout
                {
                    Children =
                    {
                        image,
                        profileNameLabel,
                        tagLabel,
                        idLabel,
                    },
                };
            });
        }

        /// <summary>
        /// Called once for each row the list view creates. Bindings without a source resolve
        /// against the row's profile item. Bindings whose source is CarProfilesPageReference read
        /// that element's BindingContext.
        /// </summary>
        private ViewCell CreateCarProfileCell()
        {
            var cell = new ViewCell();

            // Four values feed the converter in order: the three product flags of the item, then
            // the page's AddingProductToExistingCarProfile flag. The converter's result becomes
            // the cell's IsEnabled.
            var enabledBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("MultipleBoolInverterConverter")
            };
            enabledBinding.Bindings.Add(new Binding("HasTuning"));
            enabledBinding.Bindings.Add(new Binding("HasXlr"));
            enabledBinding.Bindings.Add(new Binding("HasRx"));
            enabledBinding.Bindings.Add(new Binding("BindingContext.AddingProductToExistingCarProfile", source: CarProfilesPageReference));
            cell.SetBinding(Cell.IsEnabledProperty, enabledBinding);

            var rowLayout = new StackLayout
            {
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Horizontal
            };

            // This takes the same four inputs as the enabled binding, so the row's look follows
            // the same state that decides whether it can be tapped.
            var opacityBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("MultipleOpacityConverter")
            };
            opacityBinding.Bindings.Add(new Binding("HasTuning"));
            opacityBinding.Bindings.Add(new Binding("HasXlr"));
            opacityBinding.Bindings.Add(new Binding("HasRx"));
            opacityBinding.Bindings.Add(new Binding("BindingContext.AddingProductToExistingCarProfile", source: CarProfilesPageReference));
            rowLayout.SetBinding(VisualElement.OpacityProperty, opacityBinding);

            var carProfileFrame = new Frame
            {
                StyleId = "CarProfileFrame",
                Margin = new Thickness(10, 0),
                Padding = new Thickness(1),
                BackgroundColor = Colors.Transparent,
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80.0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 1000.0
            };
            carProfileFrame.SetAppThemeColor(Microsoft.Maui.Controls.Frame.BorderColorProperty, Colors.White, Colors.White);

            var frameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var avatarImage = new Image
            {
                StyleId = "AvatarImage",
                Margin = new Thickness(10),
                Aspect = Aspect.AspectFill,
                HeightRequest = 60.0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            avatarImage.SetBinding(Image.SourceProperty, new Binding("Image"));
            // The width follows this image's own HeightRequest, so the avatar is 60 by 60. The
            // 30-unit ellipse centred at (30,30) then clips it to a full circle.
            avatarImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("HeightRequest", source: avatarImage));
            avatarImage.Clip = new EllipseGeometry
            {
                Center = new Point(30, 30),
                RadiusX = 30.0,
                RadiusY = 30.0
            };
            frameLayout.Children.Add(avatarImage);

            var textLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };

            var profileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindResource("NormalLabel")
            };
            profileNameLabel.SetBinding(Label.TextProperty, new Binding("ProfileName"));
            textLayout.Children.Add(profileNameLabel);

            var resellerImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 15.0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The reseller logo comes from the item's Tag, converted with the fixed parameter
            // "title_black".
            resellerImage.SetBinding(Image.SourceProperty, new Binding("Tag",
                converter: (IValueConverter)FindResource("ResellerImageConverter"),
                converterParameter: "title_black"));
            textLayout.Children.Add(resellerImage);

            frameLayout.Children.Add(textLayout);
            carProfileFrame.Content = frameLayout;
            rowLayout.Children.Add(carProfileFrame);

            var deleteButton = new ImageButton();
            // The command comes from the page-level context, while the parameter is this row's Id,
            // so one shared command deletes whichever profile was tapped.
            deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteCarProfileCommand", source: CarProfilesPageReference));
            deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("Id"));
            // Visibility depends on the page's AddingProductToExistingCarProfile flag, passed
            // through InverseBoolConverter.
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.AddingProductToExistingCarProfile",
                converter: (IValueConverter)FindResource("InverseBoolConverter"),
                source: CarProfilesPageReference));
            deleteButton.Style = (Style)FindResource("DeleteCarProfileButtonImage");
            rowLayout.Children.Add(deleteButton);

            cell.View = rowLayout;
            return cell;
        }

        /// <summary>
        /// Looks in the page resources first, then in the application resources, and returns null
        /// if neither has the key. Callers cast the result directly.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

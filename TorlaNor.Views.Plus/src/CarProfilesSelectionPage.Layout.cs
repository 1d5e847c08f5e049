/*
 * Builds the car profile selection page's visual tree in code. InitializeComponent fills a
 * page-local resource dictionary with a converter and two orientation layouts, applies a themed
 * background and shows the portrait layout as the initial content. Both layouts share one shape: a
 * background image under a gradient, then a two-row grid with the header above a stack holding the
 * profile items and an add-profile label. Everything is bound by property name to the binding
 * context, e.g. RegisteredCarProfiles, IsBusy and the menu and add commands. Resource lookups go
 * through FindResource, which tries the page dictionary before the application's.
 */
using System.Collections.Generic;
using Prism.Navigation;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesSelectionPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            CarProfilesPage = this;
            Resources = resources;
            resources.Add("InverseBoolConverter", new InverseBoolConverter());
            resources.Add("PortraitTemplate", CreatePortraitTemplate(resources));
            resources.Add("LandscapeTemplate", CreateLandscapeTemplate(resources));

            this.SetOnAppTheme<object>(BackgroundColorProperty,
                FindResource(resources, "PageBackgroundLight"),
                FindResource(resources, "PageBackgroundDark"));
            NavigationPage.SetHasNavigationBar(this, false);
            Content = new ContentView { Content = (View)FindResource(resources, "PortraitTemplate") };
        }

        private Grid CreatePortraitTemplate(ResourceDictionary resources)
        {
            var portrait = new Grid();
            // Inverting IsBusy disables the whole layout, and so every tap target in it, while the
            // view model reports it is busy.
            portrait.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)FindResource(resources, "InverseBoolConverter")));
            portrait.Children.Add(new Image { Style = (Style)FindResource(resources, "PrimaryBackgroundImage") });
            portrait.Children.Add(CreateGradient());

            // Star rows split the height 1:9, so the header gets 10% and the profile area 90%.
            var content = CreateContentGrid(1, 9);
            content.Children.Add(CreateHeader(resources));

            var stack = new StackLayout { Padding = new Thickness(20, 15, 20, 15) };
            Grid.SetRow(stack, 1);

            var list = CreateProfilesList();
            // The loader builds each row's content on demand; it gets the template itself and then
            // each enclosing element outward, from the list up to the page and the resource
            // dictionary.
            var itemLoader = new PortraitProfileTemplate { root = this };
            var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
            itemLoader.parentValues = new object[] { itemTemplate, list, stack, content, portrait, resources, this };
            list.ItemTemplate = itemTemplate;
            stack.Children.Add(list);

            stack.Children.Add(CreateAddProfileLabel(resources));
            content.Children.Add(stack);
            portrait.Children.Add(content);
            return portrait;
        }

        /// <summary>
        /// Same structure as the portrait layout, but with a taller header, a landscape background
        /// image and a per-platform choice of item view.
        /// </summary>
        private Grid CreateLandscapeTemplate(ResourceDictionary resources)
        {
            var landscape = new Grid();
            landscape.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)FindResource(resources, "InverseBoolConverter")));
            landscape.Children.Add(new Image { Style = (Style)FindResource(resources, "PrimaryBackgroundImageLandscape") });
            landscape.Children.Add(CreateGradient());

            // A 2:8 split gives the header 20% of the height, leaving less room for the items than
            // in portrait.
            var content = CreateContentGrid(2, 8);
            content.Children.Add(CreateHeader(resources));

            var stack = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(stack, 1);

            // OnPlatform picks the item view at run time: a carousel on Android and a list on iOS,
            // both bound to the same RegisteredCarProfiles collection.
            var profiles = new OnPlatform<View>();

            var carousel = new CarouselView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                PeekAreaInsets = new Thickness(150),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            carousel.SetBinding(ItemsView.ItemsSourceProperty, "RegisteredCarProfiles");
            var android = new On { Platform = new List<string> { "Android" } };
            var carouselLoader = new AndroidProfileTemplate { root = this };
            var carouselTemplate = new DataTemplate(carouselLoader.LoadDataTemplate);
            // As with the list loaders, the array runs from the template outward, here also
            // passing the platform entry and the OnPlatform holder.
            carouselLoader.parentValues = new object[] { carouselTemplate, carousel, android, profiles, stack, content, landscape, resources, this };
            carousel.ItemTemplate = carouselTemplate;
            android.Value = carousel;
            profiles.Platforms.Add(android);

            var list = CreateProfilesList();
            var ios = new On { Platform = new List<string> { "iOS" } };
            var listLoader = new IosProfileTemplate { root = this };
            var listTemplate = new DataTemplate(listLoader.LoadDataTemplate);
            // Mirrors the Android carousel setup so the iOS list gets a template wired to the same
            // ancestors.
            listLoader.parentValues = new object[] { listTemplate, list, ios, profiles, stack, content, landscape, resources, this };
            list.ItemTemplate = listTemplate;
            ios.Value = list;
            profiles.Platforms.Add(ios);

            stack.Children.Add(profiles);
            stack.Children.Add(CreateAddProfileLabel(resources));
            content.Children.Add(stack);
            landscape.Children.Add(content);
            return landscape;
        }

        private static BoxView CreateGradient()
        {
            var gradient = new BoxView();
            gradient.SetDynamicResource(BackgroundProperty, "VerticalPageGradient");
            return gradient;
        }

        /// <summary>
        /// Builds the body grid whose two star rows take the header and content; the ratio passed
        /// in sets their relative heights.
        /// </summary>
        private static Grid CreateContentGrid(double headerStars, double bodyStars)
        {
            var content = new Grid();
            // Padding is pulled from the nearest BaseContentPage ancestor's SafePadding, so
            // content stays inside the device's safe area once attached.
            content.SetBinding(Layout.PaddingProperty, new Binding("SafePadding",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseContentPage))));
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(headerStars, GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(bodyStars, GridUnitType.Star) });
            return content;
        }

        private static TopHeader CreateHeader(ResourceDictionary resources)
        {
            var header = new TopHeader { Title = Translate("ProfileSelection") };
            Grid.SetRow(header, 0);
            header.SetOnAppTheme<object>(TopHeader.ControlColorProperty,
                FindResource(resources, "DefaultAppColor"),
                FindResource(resources, "PrimaryWhite"));
            header.SetBinding(TopHeader.OpenMenuCommandProperty, "OpenMenuCommand");
            return header;
        }

        /// <summary>
        /// Fixed 200-unit rows with a transparent background and no separators or scroll bars; used
        /// by portrait and by the iOS landscape view.
        /// </summary>
        private static ListView CreateProfilesList()
        {
            var list = new ListView
            {
                BackgroundColor = Colors.Transparent,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                RowHeight = 200,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            list.SetBinding(ListView.ItemsSourceProperty, "RegisteredCarProfiles");
            return list;
        }

        private static Label CreateAddProfileLabel(ResourceDictionary resources)
        {
            var label = new Label
            {
                Padding = new Thickness(20),
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate("AddProductButton"),
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetOnAppTheme<object>(Label.TextColorProperty,
                FindResource(resources, "DarkGray"),
                FindResource(resources, "PrimaryWhite"));
            // The label is tappable through this recognizer, whose command is bound to
            // AddNewCarProfileCommand on the binding context.
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "AddNewCarProfileCommand");
            label.GestureRecognizers.Add(tap);
            return label;
        }

        private static string Translate(string key)
        {
            // The extension is invoked directly with no service provider, so the key is resolved
            // to text once, at build time.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object FindResource(ResourceDictionary resources, string key)
        {
            // A key in the page dictionary wins; otherwise the value comes from the
            // application-wide resources, e.g. the theme colours and background image styles.
            return resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }
    }
}

/*
 * Builds the car profile list page in code rather than XAML. The constructor registers converters
 * and two complete layouts, one per orientation, as page resources. It then swaps between them by
 * assigning LandscapeTemplate or PortraitTemplate whenever the page size changes. Each layout
 * layers a background image and a gradient under a header, a profile list and an add button. All
 * of these are bound by property name to the page's binding context.
 */
using System;
using System.Collections.Generic;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;

using TorlaNor.Common.XForms.Extensions;
using TorlaNor.Common.Maui.Gui;

using TorlaNor.ViewModels.Plus;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesPage : BaseContentPage
    {
        public CarProfilesPage()
        {
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            // Removing the handler before adding it keeps at most one subscription, so orientation
            // switching never runs twice per resize.
            SizeChanged -= CarProfilesPage_SizeChanged;
            SizeChanged += CarProfilesPage_SizeChanged;
        }

        private void CarProfilesPage_SizeChanged(object sender, EventArgs e)
        {
            // A square page falls to portrait; for example, 800 by 600 picks landscape, while 600
            // by 600 picks portrait.
            if (Width > Height)
                Content = LandscapeTemplate;
            else
                Content = PortraitTemplate;
        }

        /// <summary>
        /// Converters must be added before the two CreateOrientationTemplate calls, because those
        /// calls resolve them through FindStaticResource, which throws when a key is absent. Until
        /// the first size change, the portrait layout is shown inside a ContentView.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("CarProfilesPageReference", this);
            if (StyleId == null)
                StyleId = "CarProfilesPageReference";
            CarProfilesPageReference = this;

            Resources = resources;
            resources.Add("ItemSelectedEventArgsConverter", new ItemSelectedEventArgsConverter());
            resources.Add("InverseBoolConverter", new InverseBoolConverter());
            resources.Add("MultipleBoolInverterConverter", new MultipleBoolInverterConverter());
            resources.Add("MultipleOpacityConverter", new MultipleOpacityConverter());
            resources.Add("TuningModuleTypeLogoFromSerialNumberConverter", new TuningModuleTypeLogoFromSerialNumberConverter());

            resources.Add("PortraitTemplate", CreateOrientationTemplate(
                new GridLength(1, GridUnitType.Star),
                new GridLength(9, GridUnitType.Star),
                BindingMode.TwoWay,
                new DataTemplate(LoadPortraitItemTemplate)));

            resources.Add("LandscapeTemplate", CreateOrientationTemplate(
                new GridLength(2, GridUnitType.Star),
                new GridLength(8, GridUnitType.Star),
                BindingMode.Default,
                new DataTemplate(LoadLandscapeItemTemplate)));

            this.SetOnAppTheme<object>(BackgroundColorProperty, FindStaticResource("PageBackgroundLight"), FindStaticResource("PageBackgroundDark"));
            NavigationPage.SetHasNavigationBar(this, false);

            Content = new ContentView { Content = (View)FindStaticResource("PortraitTemplate") };
        }

        /// <summary>
        /// The star rows split the height between header and list: portrait passes 1 and 9, giving
        /// the header 10 percent, and landscape passes 2 and 8, giving it 20 percent.
        /// </summary>
        private Grid CreateOrientationTemplate(GridLength headerRowHeight, GridLength listRowHeight, BindingMode profilesBindingMode, DataTemplate profileItemTemplate)
        {
            var template = new Grid();
            // While IsBusy is true, the inverse converter yields false, which disables the whole
            // layout.
            template.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)FindStaticResource("InverseBoolConverter")));

            template.Children.Add(new Image { Style = (Style)FindStaticResource("PrimaryBackgroundImage") });

            var gradient = new BoxView();
            gradient.SetDynamicResource(BackgroundProperty, "VerticalPageGradient");
            template.Children.Add(gradient);

            var content = new Grid();
            // Padding comes from SafePadding on the nearest BaseContentPage ancestor, not from the
            // binding context.
            content.SetBinding(Layout.PaddingProperty, new Binding("SafePadding", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseContentPage))));
            content.RowDefinitions.Add(new RowDefinition { Height = headerRowHeight });
            content.RowDefinitions.Add(new RowDefinition { Height = listRowHeight });

            var header = new TopHeader { Title = Translate("ProfileList") };
            Grid.SetRow(header, 0);
            header.SetOnAppTheme<object>(TopHeader.ControlColorProperty, FindStaticResource("DefaultAppColor"), FindStaticResource("PrimaryWhite"));
            header.SetBinding(TopHeader.OpenMenuCommandProperty, new Binding("OpenMenuCommand"));
            content.Children.Add(header);

            var body = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(body, 1);

            var profiles = new ListView
            {
                Margin = new Thickness(5, 0, 5, 0),
                BackgroundColor = Colors.Transparent,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                RowHeight = 100,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            // The binding mode is the only list setting that differs between orientations: TwoWay
            // in portrait, Default in landscape.
            profiles.SetBinding(ListView.ItemsSourceProperty, new Binding("RegisteredCarProfiles", profilesBindingMode));

            // Turns the ListView ItemSelected event into an invocation of
            // CarProfileSelectedCommand, passing the event args through the converter first.
            var itemSelectedBehavior = new EventToCommandBehavior
            {
                EventArgsConverter = (IValueConverter)FindStaticResource("ItemSelectedEventArgsConverter"),
                EventName = "ItemSelected"
            };
            itemSelectedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("CarProfileSelectedCommand"));
            profiles.Behaviors.Add(itemSelectedBehavior);

            profiles.ItemTemplate = profileItemTemplate;
            body.Children.Add(profiles);

            var addProfileButton = new Button { Margin = new Thickness(20) };
            addProfileButton.SetBinding(Button.CommandProperty, new Binding("AddNewCarProfileCommand"));
            // The add button is hidden whenever SelectOnlyProfileMode is true.
            addProfileButton.SetBinding(IsVisibleProperty, new Binding("SelectOnlyProfileMode", converter: (IValueConverter)FindStaticResource("InverseBoolConverter")));
            addProfileButton.SetOnAppTheme<object>(VisualElement.StyleProperty, FindStaticResource("TransparentButtonStyle"), FindStaticResource("TransparentInverseButtonStyle"));
            addProfileButton.Text = Translate("AddProductButton");
            addProfileButton.WidthRequest = 10000;
            body.Children.Add(addProfileButton);

            content.Children.Add(body);
            template.Children.Add(content);

            return template;
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page key shadows an
        /// application key with the same name.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static string Translate(string key)
        {
            // The extension is called with a null service provider, and its result is cast to
            // string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}

/*
 * Builds the support page's visual tree in code: InitializeComponent creates a portrait and a
 * landscape layout, stores both in the page's resource dictionary, sets a theme-dependent
 * background, hides the navigation bar and shows the portrait layout. Both layouts stack a
 * background image, a gradient box and a safe-area grid holding a shared header and a body of
 * contact and distributor details. The small factory helpers at the end build the header,
 * gradient, safe-padding binding, bound labels and tap commands for both layouts. Text and
 * commands come from bindings on the inherited BindingContext. Styles and colours come from
 * FindStaticResource, which tries the page's resources and then the application's.
 */
using System;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Localization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    public partial class SupportPage : TorlaNor.Common.Maui.Gui.BaseContentPage
    {
        /// <summary>
        /// Resources is replaced before the templates are built, so style lookups made while
        /// building them find nothing on the page and fall through to the application's resources.
        /// Both templates must be added before the portrait one is looked up below; otherwise the
        /// lookup returns null and the page shows empty content.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("PortraitTemplate", CreatePortraitTemplate());
            Resources.Add("LandscapeTemplate", CreateLandscapeTemplate());

            this.SetOnAppTheme<object>(BackgroundColorProperty,
                FindStaticResource<object>("PageBackgroundLight"),
                FindStaticResource<object>("PageBackgroundDark"));
            NavigationPage.SetHasNavigationBar(this, false);

            Content = new ContentView { Content = FindStaticResource<View>("PortraitTemplate") };
        }

        private Grid CreatePortraitTemplate()
        {
            // The image, gradient and safe-area grid all sit in the same cell, so later children
            // draw over earlier ones.
            var root = new Grid();
            root.Children.Add(new Image { Style = FindStaticResource<Style>("PrimaryBackgroundImage") });
            root.Children.Add(CreateGradientBox());

            var safeArea = new Grid();
            safeArea.SetBinding(Layout.PaddingProperty, CreateSafePaddingBinding());
            // Rows of 1* and 9* split the height 10% header and 90% body: on 800 units of height
            // that is 80 and 720.
            safeArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            safeArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9, GridUnitType.Star) });
            safeArea.Children.Add(CreateTopHeader());

            // Four rows for title, contact block, divider and distributor block. The divider row
            // is a fixed 1 unit, and the stars share what remains: with 661 units free, the rows
            // get 66, 264, 1 and 264.
            var body = new Grid { Padding = new Thickness(30) };
            Grid.SetRow(body, 1);
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });

            var title = new Label { Style = FindStaticResource<Style>("TitleLabel") };
            var titleText = new FormattedString();
            titleText.Spans.Add(new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                Text = Translate("CustomerLabel")
            });
            title.FormattedText = titleText;
            body.Children.Add(title);

            var contact = new Grid { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(contact, 1);
            contact.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contact.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contact.RowDefinitions.Add(new RowDefinition());
            contact.RowDefinitions.Add(new RowDefinition());

            // No Grid.SetRow or SetColumn here, so the caption takes the default cell at row 0,
            // column 0.
            var phoneCaption = new Label { HorizontalTextAlignment = TextAlignment.Start, Text = Translate("PhoneLabel") };
            // A dynamic resource reference re-applies the style if the "NormalLabel" entry is
            // replaced later. The landscape layout uses one-time static lookups instead.
            phoneCaption.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
            contact.Children.Add(phoneCaption);

            var phone = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };
            Grid.SetRow(phone, 0);
            Grid.SetColumn(phone, 1);
            phone.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
            phone.SetBinding(Label.TextProperty, "Phone");
            // The recognizer inherits the label's BindingContext, so the tap runs the
            // CallCenterCommand found there.
            phone.GestureRecognizers.Add(CreateTap("CallCenterCommand"));
            contact.Children.Add(phone);

            var mailCaption = new Label { HorizontalTextAlignment = TextAlignment.Start };
            Grid.SetRow(mailCaption, 1);
            Grid.SetColumn(mailCaption, 0);
            mailCaption.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
            mailCaption.Text = Translate("Mail");
            contact.Children.Add(mailCaption);

            var mail = new Label { HorizontalTextAlignment = TextAlignment.End };
            Grid.SetRow(mail, 1);
            Grid.SetColumn(mail, 1);
            mail.SetDynamicResource(VisualElement.StyleProperty, "NormalUrlLabel");
            mail.SetBinding(Label.TextProperty, "Mail");
            mail.GestureRecognizers.Add(CreateTap("SendMailCommand"));
            contact.Children.Add(mail);

            body.Children.Add(contact);

            var line = new BoxView { Style = FindStaticResource<Style>("HorizontalLine") };
            Grid.SetRow(line, 2);
            body.Children.Add(line);

            // Four labels stack here, then the Url label, then the version label. The Url padding
            // of 40 above and 30 below sets it apart from the address lines.
            var distributor = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(distributor, 3);

            var distributorName = new Label { FontAttributes = FontAttributes.Bold };
            distributorName.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
            distributorName.SetBinding(Label.TextProperty, "Distributor");
            distributor.Children.Add(distributorName);

            distributor.Children.Add(CreateBoundLabel("NormalLabel", "Address"));
            distributor.Children.Add(CreateBoundLabel("NormalLabel", "City"));
            distributor.Children.Add(CreateBoundLabel("NormalLabel", "Country"));

            var url = CreateBoundLabel("NormalUrlLabel", "Url");
            url.Padding = new Thickness(0, 40, 0, 30);
            url.GestureRecognizers.Add(CreateTap("OpenWebCommand"));
            distributor.Children.Add(url);

            distributor.Children.Add(CreateBoundLabel("NormalLabel", "VersionNumber"));

            body.Children.Add(distributor);
            safeArea.Children.Add(body);
            root.Children.Add(safeArea);
            return root;
        }

        private Grid CreateLandscapeTemplate()
        {
            var root = new Grid();
            root.Children.Add(new Image { Style = FindStaticResource<Style>("PrimaryBackgroundImageLandscape") });
            root.Children.Add(CreateGradientBox());

            var safeArea = new Grid();
            safeArea.SetBinding(Layout.PaddingProperty, CreateSafePaddingBinding());
            safeArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            safeArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(7, GridUnitType.Star) });
            safeArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            safeArea.Children.Add(CreateTopHeader());

            var body = new Grid { Padding = new Thickness(20) };
            Grid.SetRow(body, 1);
            // Columns of 4* and 6* put the title in the left 40% and the details in the right 60%:
            // on 1000 units, 400 and 600.
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });

            var title = new Label { Style = FindStaticResource<Style>("TitleLabel"), Text = Translate("CustomerLabel") };
            Grid.SetColumn(title, 0);
            body.Children.Add(title);

            var details = new Grid { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(details, 1);
            // The Auto middle row sizes to the divider's height, and the two star rows share the
            // rest equally between the contact and distributor blocks.
            details.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            details.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Three rows hold phone, mail and url. Column 0 of row 2 stays empty because the url
            // has no caption.
            var contact = new Grid { VerticalOptions = LayoutOptions.Center };
            contact.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contact.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contact.RowDefinitions.Add(new RowDefinition());
            contact.RowDefinitions.Add(new RowDefinition());
            contact.RowDefinitions.Add(new RowDefinition());

            var phoneCaption = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = FindStaticResource<Style>("NormalLabel"),
                Text = Translate("PhoneLabel")
            };
            contact.Children.Add(phoneCaption);

            var phone = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                Style = FindStaticResource<Style>("NormalLabel")
            };
            Grid.SetRow(phone, 0);
            Grid.SetColumn(phone, 1);
            phone.SetBinding(Label.TextProperty, "Phone");
            phone.GestureRecognizers.Add(CreateTap("CallCenterCommand"));
            contact.Children.Add(phone);

            var mailCaption = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = FindStaticResource<Style>("NormalLabel"),
                Text = Translate("Mail")
            };
            Grid.SetRow(mailCaption, 1);
            Grid.SetColumn(mailCaption, 0);
            contact.Children.Add(mailCaption);

            var mail = CreateBoundLabel("NormalUrlLabel", "Mail");
            mail.HorizontalTextAlignment = TextAlignment.End;
            Grid.SetRow(mail, 1);
            Grid.SetColumn(mail, 1);
            mail.GestureRecognizers.Add(CreateTap("SendMailCommand"));
            contact.Children.Add(mail);

            // Unlike the portrait layout, the url sits in the contact grid rather than the
            // distributor stack, and the version label moves to the safe area's bottom row.
            var url = CreateBoundLabel("NormalUrlLabel", "Url");
            url.HorizontalTextAlignment = TextAlignment.End;
            Grid.SetRow(url, 2);
            Grid.SetColumn(url, 1);
            url.GestureRecognizers.Add(CreateTap("OpenWebCommand"));
            contact.Children.Add(url);

            details.Children.Add(contact);

            var line = new BoxView { Style = FindStaticResource<Style>("HorizontalLine") };
            Grid.SetRow(line, 1);
            details.Children.Add(line);

            var distributor = new StackLayout();
            Grid.SetRow(distributor, 2);

            var distributorName = CreateBoundLabel("NormalLabel", "Distributor");
            distributorName.FontAttributes = FontAttributes.Bold;
            distributorName.HorizontalOptions = LayoutOptions.Start;
            distributor.Children.Add(distributorName);

            // Builds the three left-aligned address lines in the same order as the portrait
            // layout's separate calls.
            foreach (var path in new[] { "Address", "City", "Country" })
            {
                var label = CreateBoundLabel("NormalLabel", path);
                label.HorizontalOptions = LayoutOptions.Start;
                distributor.Children.Add(label);
            }

            details.Children.Add(distributor);
            body.Children.Add(details);
            safeArea.Children.Add(body);

            var version = CreateBoundLabel("NormalLabel", "VersionNumber");
            version.HorizontalOptions = LayoutOptions.Center;
            Grid.SetRow(version, 2);
            safeArea.Children.Add(version);

            root.Children.Add(safeArea);
            return root;
        }

        private TopHeader CreateTopHeader()
        {
            // Row 0 of the safe-area grid, which is the 1* row in portrait and the 2* row in
            // landscape.
            var header = new TopHeader();
            Grid.SetRow(header, 0);
            // The control colour follows the app theme: "DefaultAppColor" in light mode,
            // "PrimaryWhite" in dark mode.
            header.SetOnAppTheme<object>(TopHeader.ControlColorProperty,
                FindStaticResource<object>("DefaultAppColor"),
                FindStaticResource<object>("PrimaryWhite"));
            header.SetValue(TopHeader.LogoImageSourceProperty, "title_logo.png");
            // The header's menu command comes from OpenMenuCommand on the inherited
            // BindingContext.
            header.SetBinding(TopHeader.OpenMenuCommandProperty, "OpenMenuCommand");
            return header;
        }

        private static BoxView CreateGradientBox()
        {
            // The gradient is a dynamic resource, so the box repaints if the
            // "VerticalPageGradient" entry changes.
            var box = new BoxView();
            box.SetDynamicResource(VisualElement.BackgroundProperty, "VerticalPageGradient");
            return box;
        }

        private static Binding CreateSafePaddingBinding()
        {
            // The binding walks up the visual tree to the nearest BaseContentPage ancestor and
            // reads its SafePadding. The padding therefore applies only once the grid is attached
            // under such a page. Each call returns a new Binding, so each template gets its own.
            return new Binding("SafePadding",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseContentPage)));
        }

        private Label CreateBoundLabel(string styleKey, string textPath)
        {
            // The style is looked up once at creation; an unknown key leaves Style null and the
            // label unstyled.
            var label = new Label { Style = FindStaticResource<Style>(styleKey) };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The command path is resolved against the recognizer's inherited BindingContext, not
            // against the page itself.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly with no service provider. The cast throws
            // InvalidCastException if the result is not a string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private T FindStaticResource<T>(string key)
        {
            object value;
            // Page resources take precedence over application resources with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                // The direct cast throws InvalidCastException if the stored value is not a T.
                return (T)value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            // A key found in neither dictionary yields null for reference types, which callers
            // assign without checking.
            return default(T);
        }
    }
}

/*
 * Builds the car profile settings page in code and binds it to the view model passed to the
 * constructor. InitializeComponent creates two title views, picked by data triggers on
 * IsCarProfileEditable, and portrait and landscape templates. Each template shows the avatar, the
 * Rx serial number and a product button. When SerialNumberRx is empty, triggers swap the delete
 * glyph and text for a plus sign and add-product text. Shared resources come from
 * GetStaticResource, and the small factory methods build the repeated triggers, edit buttons and
 * tint behaviors.
 */
using System;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.ViewModels.TuningPro;
using ImageButton = Microsoft.Maui.Controls.ImageButton;

namespace TorlaNor.Views.TuningPro;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RxCarProfileSettingsPage : BaseContentPage
{
    /// <summary>
    /// Each avatar's WidthRequest is bound to its own HeightRequest, so it stays 150 by 150, and
    /// CornerRadius 75 makes it a circle.
    /// </summary>
    private ImageButton CarProfileAvatarPortrait;
    private ImageButton CarProfileAvatarLandscape;
    private FontImageSource UpdateRxProductFontImageSourceOverview;
    private FontImageSource UpdateRxProductFontImageSource;

    /// <summary>
    /// The view tree and its bindings are built first, then BindingContext is set so they all
    /// resolve against the view model.
    /// </summary>
    public RxCarProfileSettingsPage(SmartCarProfileSettingsPageViewModel smartCarProfileSettingsPageViewModel)
    {
        InitializeComponent();
        BindingContext = smartCarProfileSettingsPageViewModel;
    }

    private void InitializeComponent()
    {
        var inverseBoolConverter = GetStaticResource("InverseBoolConverter") as IValueConverter;
        var stringToBoolConverter = GetStaticResource("StringToBoolConverter") as IValueConverter;
        var stringToOpacityConverter = GetStaticResource("StringToOpacityConverter") as IValueConverter;

        var resources = new ResourceDictionary();
        Resources = resources;

        // Title views
        var normalTitleView = new CustomTitleView();
        normalTitleView.SetBinding(CustomTitleView.TitleProperty, new Binding("CarProfileName", BindingMode.OneWay));
        resources.Add("NormalTitleView", normalTitleView);

        var editTitleGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        editTitleGrid.SetBinding(View.MarginProperty, new Binding("Margin",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomTitleView))));

        var titleEntry = new TitleEntry
        {
            Style = GetStaticResource("ShellTitleEntry") as Style
        };
        titleEntry.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Grid))));
        titleEntry.SetBinding(TitleEntry.IsFocusedModeProperty, new Binding("IsCarProfileEditable"));
        titleEntry.SetBinding(Entry.TextProperty, new Binding("CarProfileName", BindingMode.TwoWay));
        titleEntry.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Grid))));
        editTitleGrid.Children.Add(titleEntry);

        var editTitleView = new CustomTitleView
        {
            Content = editTitleGrid
        };
        resources.Add("EditTitleView", editTitleView);

        // Portrait layout
        var portraitTemplate = new Grid();
        portraitTemplate.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: inverseBoolConverter));
        portraitTemplate.Children.Add(new Image
        {
            Aspect = Aspect.AspectFill,
            Source = ImageSource.FromFile("bg_rx.jpg")
        });
        var portraitGradient = new BoxView();
        portraitGradient.SetDynamicResource(VisualElement.BackgroundProperty, "VerticalPageGradient");
        portraitTemplate.Children.Add(portraitGradient);

        var portraitRows = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(9, GridUnitType.Star)))
        };

        var portraitStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Vertical,
            Spacing = 0
        };
        Grid.SetRow(portraitStack, 1);

        var portraitAvatarGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            MinimumHeightRequest = 300,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        CarProfileAvatarPortrait = new ImageButton
        {
            StyleId = "CarProfileAvatarPortrait",
            Aspect = Aspect.AspectFill,
            BorderWidth = 1,
            CornerRadius = 75,
            HeightRequest = 150,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        CarProfileAvatarPortrait.SetAppThemeColor(ImageButton.BorderColorProperty, Colors.Black, Colors.Gray);
        CarProfileAvatarPortrait.SetBinding(ImageButton.CommandProperty, new Binding("ChangeCarProfileAvatarCommand"));
        CarProfileAvatarPortrait.SetBinding(ImageButton.SourceProperty, new Binding("CarProfileAvatarImage"));
        CarProfileAvatarPortrait.SetBinding(VisualElement.WidthRequestProperty, new Binding("HeightRequest", source: CarProfileAvatarPortrait));
        portraitAvatarGrid.Children.Add(CarProfileAvatarPortrait);
        portraitAvatarGrid.Children.Add(CreateEditButton());
        portraitStack.Children.Add(portraitAvatarGrid);

        var portraitSerialGrid = new Grid
        {
            Padding = new Thickness(0, 15, 0, 0),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            HorizontalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto))
        };
        var portraitSerialCaption = new Label
        {
            HorizontalOptions = LayoutOptions.End,
            Text = AppResources.RxSerialNumber
        };
        portraitSerialCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumberRx", converter: stringToBoolConverter));
        portraitSerialCaption.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
        portraitSerialGrid.Children.Add(portraitSerialCaption);

        var portraitSerialValue = new Label();
        Grid.SetColumn(portraitSerialValue, 1);
        portraitSerialValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumberRx", converter: stringToBoolConverter));
        portraitSerialValue.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
        portraitSerialValue.SetBinding(Label.TextProperty, new Binding("SerialNumberRx"));
        portraitSerialGrid.Children.Add(portraitSerialValue);
        portraitStack.Children.Add(portraitSerialGrid);

        var productsTitle = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 20,
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.YourProducts,
            TextTransform = TextTransform.Uppercase
        };
        productsTitle.SetDynamicResource(VisualElement.StyleProperty, "TitleLabel");
        portraitStack.Children.Add(productsTitle);

        var portraitProductGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(30)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(30)),
                new RowDefinition(new GridLength(30))),
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var portraitRxIcon = new Image
        {
            HeightRequest = 20,
            HorizontalOptions = LayoutOptions.Center,
            Style = GetStaticResource("RxIcon") as Style,
            VerticalOptions = LayoutOptions.Center
        };
        portraitRxIcon.SetBinding(VisualElement.OpacityProperty, new Binding("SerialNumberRx", converter: stringToOpacityConverter, converterParameter: "0.1"));
        portraitProductGrid.Children.Add(portraitRxIcon);

        var portraitRxDevice = new Image
        {
            Source = ImageSource.FromFile("rx_device.png")
        };
        Grid.SetRow(portraitRxDevice, 1);
        portraitRxDevice.SetBinding(VisualElement.OpacityProperty, new Binding("SerialNumberRx", converter: stringToOpacityConverter, converterParameter: "0.1"));
        portraitProductGrid.Children.Add(portraitRxDevice);

        UpdateRxProductFontImageSourceOverview = new FontImageSource
        {
            StyleId = "UpdateRxProductFontImageSourceOverview",
            FontFamily = "MaterialIcons-Regular",
            Glyph = "cancel"
        };
        var portraitUpdateButton = new ImageButton
        {
            CommandParameter = "rx",
            HorizontalOptions = LayoutOptions.Center,
            Style = GetStaticResource("DeleteCarProfileButtonImage") as Style,
            Source = UpdateRxProductFontImageSourceOverview
        };
        Grid.SetRow(portraitUpdateButton, 2);
        portraitUpdateButton.SetBinding(ImageButton.CommandProperty, new Binding("UpdateProductCommand"));
        portraitUpdateButton.Behaviors.Add(CreateTintBehavior());
        portraitUpdateButton.Triggers.Add(CreateDataTrigger(typeof(ImageButton), "SerialNumberRx", "",
            ImageButton.SourceProperty, ImageSource.FromFile("plus_sign.png")));
        portraitProductGrid.Children.Add(portraitUpdateButton);

        var portraitUpdateLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.DeleteProduct
        };
        Grid.SetRow(portraitUpdateLabel, 3);
        portraitUpdateLabel.SetDynamicResource(VisualElement.StyleProperty, "NormalLabel");
        portraitUpdateLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "SerialNumberRx", "",
            Label.TextProperty, AppResources.AddProduct));
        portraitProductGrid.Children.Add(portraitUpdateLabel);

        portraitStack.Children.Add(portraitProductGrid);
        portraitRows.Children.Add(portraitStack);
        portraitTemplate.Children.Add(portraitRows);
        resources.Add("PortraitTemplate", portraitTemplate);

        // Landscape layout
        var landscapeTemplate = new Grid();
        landscapeTemplate.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: inverseBoolConverter));
        landscapeTemplate.Children.Add(new Image
        {
            Aspect = Aspect.AspectFill,
            Source = ImageSource.FromFile("bg_land_rx.jpg")
        });
        var landscapeGradient = new BoxView();
        landscapeGradient.SetDynamicResource(VisualElement.BackgroundProperty, "VerticalPageGradient");
        landscapeTemplate.Children.Add(landscapeGradient);

        var landscapeRows = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(2, GridUnitType.Star)),
                new RowDefinition(new GridLength(8, GridUnitType.Star)))
        };

        var landscapeColumns = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star))
        };
        Grid.SetRow(landscapeColumns, 1);

        var landscapeProfileStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Vertical,
            Spacing = 0
        };

        var descriptionLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap
        };
        descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
        landscapeProfileStack.Children.Add(descriptionLabel);

        var landscapeAvatarGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            MinimumHeightRequest = 300,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        CarProfileAvatarLandscape = new ImageButton
        {
            StyleId = "CarProfileAvatarLandscape",
            Aspect = Aspect.AspectFill,
            CornerRadius = 75,
            HeightRequest = 150,
            HorizontalOptions = LayoutOptions.Center,
            MinimumHeightRequest = 400,
            VerticalOptions = LayoutOptions.Center
        };
        CarProfileAvatarLandscape.SetBinding(ImageButton.CommandProperty, new Binding("ChangeCarProfileAvatarCommand"));
        CarProfileAvatarLandscape.SetBinding(ImageButton.SourceProperty, new Binding("CarProfileAvatarImage"));
        CarProfileAvatarLandscape.SetBinding(VisualElement.WidthRequestProperty, new Binding("HeightRequest", source: CarProfileAvatarLandscape));
        landscapeAvatarGrid.Children.Add(CarProfileAvatarLandscape);
        landscapeAvatarGrid.Children.Add(CreateEditButton());
        landscapeProfileStack.Children.Add(landscapeAvatarGrid);

        var landscapeSerialGrid = new Grid
        {
            Padding = new Thickness(5, 30, 5, 30),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            HorizontalOptions = LayoutOptions.Center
        };
        var landscapeSerialCaption = new Label
        {
            HorizontalOptions = LayoutOptions.End,
            Text = AppResources.RxSerialNumber
        };
        landscapeSerialCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumberRx", converter: stringToBoolConverter));
        landscapeSerialGrid.Children.Add(landscapeSerialCaption);

        var landscapeSerialValue = new Label();
        Grid.SetColumn(landscapeSerialValue, 1);
        landscapeSerialValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumberRx", converter: stringToBoolConverter));
        landscapeSerialValue.SetBinding(Label.TextProperty, new Binding("SerialNumberRx"));
        landscapeSerialGrid.Children.Add(landscapeSerialValue);
        landscapeProfileStack.Children.Add(landscapeSerialGrid);
        landscapeColumns.Children.Add(landscapeProfileStack);

        var landscapeProductStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Vertical,
            Spacing = 0
        };
        Grid.SetColumn(landscapeProductStack, 1);

        var landscapeProductGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star)),
            HorizontalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(3, GridUnitType.Star)),
                new RowDefinition(GridLength.Star)),
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var landscapeRxIcon = new Image
        {
            HorizontalOptions = LayoutOptions.Center,
            Style = GetStaticResource("RxIcon") as Style,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 60
        };
        landscapeRxIcon.SetBinding(VisualElement.OpacityProperty, new Binding("SerialNumberRx", converter: stringToOpacityConverter, converterParameter: "0.1"));
        landscapeProductGrid.Children.Add(landscapeRxIcon);

        var landscapeRxDevice = new Image
        {
            Source = ImageSource.FromFile("rx_device.png")
        };
        Grid.SetRow(landscapeRxDevice, 1);
        landscapeRxDevice.SetBinding(VisualElement.OpacityProperty, new Binding("SerialNumberRx", converter: stringToOpacityConverter, converterParameter: "0.1"));
        landscapeProductGrid.Children.Add(landscapeRxDevice);

        var landscapeUpdateStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(landscapeUpdateStack, 2);

        UpdateRxProductFontImageSource = new FontImageSource
        {
            StyleId = "UpdateRxProductFontImageSource",
            FontFamily = "MaterialIcons-Regular",
            Glyph = "cancel"
        };
        var landscapeUpdateButton = new ImageButton
        {
            CommandParameter = "rx",
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.Center,
            Source = UpdateRxProductFontImageSource
        };
        landscapeUpdateButton.SetBinding(ImageButton.CommandProperty, new Binding("UpdateProductCommand"));
        landscapeUpdateButton.Behaviors.Add(CreateTintBehavior());
        landscapeUpdateButton.Triggers.Add(CreateDataTrigger(typeof(ImageButton), "SerialNumberRx", "",
            ImageButton.SourceProperty, ImageSource.FromFile("plus_sign.png")));
        landscapeUpdateStack.Children.Add(landscapeUpdateButton);

        var landscapeUpdateLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.DeleteProduct
        };
        landscapeUpdateLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "SerialNumberRx", "",
            Label.TextProperty, AppResources.AddProduct));
        landscapeUpdateStack.Children.Add(landscapeUpdateLabel);

        landscapeProductGrid.Children.Add(landscapeUpdateStack);
        landscapeProductStack.Children.Add(landscapeProductGrid);
        landscapeColumns.Children.Add(landscapeProductStack);
        landscapeRows.Children.Add(landscapeColumns);
        landscapeTemplate.Children.Add(landscapeRows);
        resources.Add("LandscapeTemplate", landscapeTemplate);

        // Page
        this.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            GetStaticResource("PageBackgroundLight") as Color,
            GetStaticResource("PageBackgroundDark") as Color);

        var titleView = new ContentView
        {
            Content = normalTitleView
        };
        titleView.Triggers.Add(CreateDataTrigger(typeof(ContentView), "IsCarProfileEditable", "False",
            ContentView.ContentProperty, normalTitleView));
        titleView.Triggers.Add(CreateDataTrigger(typeof(ContentView), "IsCarProfileEditable", "True",
            ContentView.ContentProperty, editTitleView));
        Shell.SetTitleView(this, titleView);

        Content = new ContentView
        {
            Content = portraitTemplate
        };
    }

    /// <summary>
    /// Returns null when there is no current Application or the key is missing; callers cast with
    /// as, so a wrong type also yields null.
    /// </summary>
    private static object GetStaticResource(string key)
    {
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// The setter applies only while the bound value equals value; for example,
    /// IsCarProfileEditable matching "True" shows Save on the edit button.
    /// </summary>
    private static DataTrigger CreateDataTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue)
    {
        return new DataTrigger(targetType)
        {
            Binding = new Binding(path),
            Value = value,
            Setters = { new Setter { Property = property, Value = setterValue } }
        };
    }

    private static Button CreateEditButton()
    {
        var button = new Button
        {
            Margin = new Thickness(0, 0, 0, -10),
            BackgroundColor = Colors.White,
            CornerRadius = 14,
            FontSize = 12,
            HeightRequest = 35,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.End
        };
        button.SetBinding(Button.CommandProperty, new Binding("CarProfileEditCommand"));
        button.Triggers.Add(CreateDataTrigger(typeof(Button), "IsCarProfileEditable", "True",
            Button.TextProperty, AppResources.Save));
        button.Triggers.Add(CreateDataTrigger(typeof(Button), "IsCarProfileEditable", "False",
            Button.TextProperty, AppResources.Edit));
        return button;
    }

    private static IconTintColorBehavior CreateTintBehavior()
    {
        var behavior = new IconTintColorBehavior();
        // The light theme tints with PrimaryDark and the dark theme with PrimaryWhite.
        behavior.SetAppThemeColor(IconTintColorBehavior.TintColorProperty,
            GetStaticResource("PrimaryDark") as Color,
            GetStaticResource("PrimaryWhite") as Color);
        return behavior;
    }
}

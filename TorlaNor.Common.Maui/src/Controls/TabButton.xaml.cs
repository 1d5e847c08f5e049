/*
 * Builds a tab button in code whose look follows IsActive and whose layout follows
 * PortraitOrientation. InitializeComponent creates a portrait and a landscape tree up front, keeps
 * both in Resources, and shows them through a presenter that switches to the landscape tree when
 * PortraitOrientation is false. Both trees stack the same layers: background image, tinted
 * overlay, indicator strip, caption and a transparent button. Each layer changes with IsActive
 * through a pair of style triggers from CreateActiveStyle. Pressing the button raises
 * TabSelectedCommand with TabSelectedCommandParameter, and the button is disabled while the tab is
 * active.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Localization;

namespace TorlaNor.Common.Maui.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TabButton : ContentView
{
    /// <summary>
    /// Background shown while IsActive is true; BackgroundImageInactiveSource below is the one
    /// shown while it is false.
    /// </summary>
    public static readonly BindableProperty BackgroundImageSourceProperty =
        BindableProperty.Create(
            nameof(BackgroundImageSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

    public static readonly BindableProperty BackgroundImageInactiveSourceProperty =
        BindableProperty.Create(
            nameof(BackgroundImageInactiveSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

    /// <summary>
    /// Every style trigger and both inactive bindings read this property, so it drives all of the
    /// control's visual state.
    /// </summary>
    public static readonly BindableProperty IsActiveProperty =
        BindableProperty.Create(
            nameof(IsActive),
            typeof(bool),
            typeof(TabButton),
            null);

    public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create(
            nameof(ImageSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

    public static readonly BindableProperty ImageInactiveSourceProperty =
        BindableProperty.Create(
            nameof(ImageInactiveSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

    /// <summary>
    /// Defaults to true, so the portrait tree is shown until a caller sets this to false.
    /// </summary>
    public static readonly BindableProperty PortraitOrientationProperty =
        BindableProperty.Create(
            nameof(PortraitOrientation),
            typeof(bool),
            typeof(TabButton),
            true);

    /// <summary>
    /// Run when the tap button is pressed, with TabSelectedCommandParameter as its argument.
    /// </summary>
    public static readonly BindableProperty TabSelectedCommandProperty =
        BindableProperty.Create(
            nameof(TabSelectedCommand),
            typeof(IAsyncRelayCommand<object>),
            typeof(TabButton),
            null);

    public static readonly BindableProperty TabSelectedCommandParameterProperty =
        BindableProperty.Create(
            nameof(TabSelectedCommandParameter),
            typeof(object),
            typeof(TabButton),
            null);

    public TabButton()
    {
        // Calls the private builder below, which creates the whole visual tree in code.
        InitializeComponent();
    }

    /// <summary>
    /// The converter lets XAML assign these image properties from plain strings.
    /// </summary>
    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource BackgroundImageInactiveSource
    {
        get => (ImageSource)GetValue(BackgroundImageInactiveSourceProperty);
        set => SetValue(BackgroundImageInactiveSourceProperty, value);
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource BackgroundImageSource
    {
        get => (ImageSource)GetValue(BackgroundImageSourceProperty);
        set => SetValue(BackgroundImageSourceProperty, value);
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource ImageInactiveSource
    {
        get => (ImageSource)GetValue(ImageInactiveSourceProperty);
        set => SetValue(ImageInactiveSourceProperty, value);
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    public bool PortraitOrientation
    {
        get => (bool)GetValue(PortraitOrientationProperty);
        set => SetValue(PortraitOrientationProperty, value);
    }

    public object TabSelectedCommandParameter
    {
        get => GetValue(TabSelectedCommandParameterProperty);
        set => SetValue(TabSelectedCommandParameterProperty, value);
    }

    public IAsyncRelayCommand<object> TabSelectedCommand
    {
        get => (IAsyncRelayCommand<object>)GetValue(TabSelectedCommandProperty);
        set => SetValue(TabSelectedCommandProperty, value);
    }

    /// <summary>
    /// Both templates are created at construction, and the data trigger only swaps which one the
    /// presenter holds. App resources and translations are therefore read once, and
    /// Application.Current should already hold them.
    /// </summary>
    private void InitializeComponent()
    {
        Resources = new ResourceDictionary
        {
            { "PortraitTemplate", CreatePortraitTemplate() },
            { "LandscapeTemplate", CreateLandscapeTemplate() }
        };

        var presenter = new ContentView { Content = (View)Resources["PortraitTemplate"] };
        var orientationTrigger = new DataTrigger(typeof(ContentView))
        {
            Binding = new Binding("PortraitOrientation", source: this),
            Value = "False"
        };
        orientationTrigger.Setters.Add(new Setter { Property = ContentView.ContentProperty, Value = Resources["LandscapeTemplate"] });
        presenter.Style = new Style(typeof(ContentView)) { Triggers = { orientationTrigger } };

        Content = presenter;
    }

    /// <summary>
    /// Two rows split 9:1 with the indicator strip in the bottom row. Children are added back to
    /// front, so the button, added last, covers the full area and receives the taps.
    /// </summary>
    private Grid CreatePortraitTemplate()
    {
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(9, GridUnitType.Star)),
                new RowDefinition(GridLength.Star)
            }
        };

        var background = CreateBackgroundImage();
        Grid.SetRowSpan(background, 2);
        grid.Add(background);

        var overlay = CreateOverlay();
        Grid.SetRow(overlay, 0);
        Grid.SetRowSpan(overlay, 2);
        grid.Add(overlay);

        var indicator = CreateIndicator();
        Grid.SetRow(indicator, 1);
        grid.Add(indicator);

        var caption = CreateCaptionGrid();
        Grid.SetRow(caption, 0);
        grid.Add(caption);

        var button = CreateTapButton();
        Grid.SetRow(button, 0);
        Grid.SetRowSpan(button, 2);
        grid.Add(button);

        return grid;
    }

    /// <summary>
    /// Same layering as portrait, but the 9:1 split is by columns, which puts the indicator in the
    /// right column. The whole grid is also disabled while the tab is active.
    /// </summary>
    private Grid CreateLandscapeTemplate()
    {
        var grid = new Grid
        {
            IgnoreSafeArea = true,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(9, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)
            }
        };
        // Bound to the inverse of IsActive, as the tap button is.
        grid.SetBinding(VisualElement.IsEnabledProperty, CreateInactiveBinding());

        var background = CreateBackgroundImage();
        Grid.SetColumnSpan(background, 2);
        grid.Add(background);

        var overlay = CreateOverlay();
        overlay.IgnoreSafeArea = true;
        Grid.SetColumn(overlay, 0);
        Grid.SetColumnSpan(overlay, 2);
        grid.Add(overlay);

        var indicator = CreateIndicator();
        Grid.SetColumn(indicator, 1);
        grid.Add(indicator);

        var caption = CreateCaptionGrid();
        caption.IgnoreSafeArea = true;
        Grid.SetColumn(caption, 0);
        grid.Add(caption);

        var button = CreateTapButton();
        Grid.SetColumn(button, 0);
        Grid.SetColumnSpan(button, 2);
        grid.Add(button);

        return grid;
    }

    /// <summary>
    /// AspectFill fills the tab area and may crop the image. The source follows IsActive.
    /// </summary>
    private Image CreateBackgroundImage()
    {
        return new Image
        {
            Aspect = Aspect.AspectFill,
            Style = CreateActiveStyle(
                typeof(Image),
                Image.SourceProperty,
                new Binding("BackgroundImageSource", source: this),
                new Binding("BackgroundImageInactiveSource", source: this))
        };
    }

    /// <summary>
    /// Both ARGB strings share the same alpha. The overlay is white when active and black when
    /// inactive.
    /// </summary>
    private Grid CreateOverlay()
    {
        return new Grid
        {
            Style = CreateActiveStyle(
                typeof(Grid),
                VisualElement.BackgroundColorProperty,
                Color.FromArgb("#8CFFFFFF"),
                Color.FromArgb("#8C000000"))
        };
    }

    private Rectangle CreateIndicator()
    {
        var indicator = new Rectangle();
        // Uses DefaultAppColor under the light theme and PrimaryWhite under the dark theme.
        // AppResource returns null for a missing key.
        indicator.SetAppThemeColor(
            VisualElement.BackgroundColorProperty,
            (Color)AppResource("DefaultAppColor"),
            (Color)AppResource("PrimaryWhite"));
        // Opacity 1 when active and 0 when inactive, so the strip shows only on the active tab.
        indicator.Style = CreateActiveStyle(typeof(Rectangle), VisualElement.OpacityProperty, 1d, 0d);
        return indicator;
    }

    /// <summary>
    /// The label sits in an auto-height row, and the icon fills the remaining space below it.
    /// </summary>
    private Grid CreateCaptionGrid()
    {
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        var label = new Label
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.Center
        };
        // This sets a base text. The style at the next step replaces it with an empty string while
        // the tab is active, so the translated prompt appears only on inactive tabs.
        label.SetValue(Label.TextProperty, Translate("SwitchToLabel"));
        label.SetValue(Label.TextColorProperty, AppResource("PrimaryWhite"));
        label.Style = CreateActiveStyle(typeof(Label), Label.TextProperty, "", Translate("SwitchToLabel"));
        grid.Add(label);

        var icon = new Image { Scale = 0.8 };
        Grid.SetRow(icon, 1);
        // Gives the icon a base source. The style triggers then pick ImageSource or
        // ImageInactiveSource according to IsActive.
        icon.SetBinding(Image.SourceProperty, new Binding("ImageInactiveSource", source: this));
        icon.Style = CreateActiveStyle(
            typeof(Image),
            Image.SourceProperty,
            new Binding("ImageSource", source: this),
            new Binding("ImageInactiveSource", source: this));
        grid.Add(icon);

        return grid;
    }

    private Button CreateTapButton()
    {
        // Setting BindingContext to the control lets the behavior's bindings use plain property
        // paths on TabButton.
        var button = new Button
        {
            BackgroundColor = Colors.Transparent,
            BindingContext = this,
            BorderColor = Colors.Transparent,
            BorderWidth = 0,
            CornerRadius = 0
        };
        // Disabled while IsActive is true, so pressing the already active tab does not run the
        // command again.
        button.SetBinding(VisualElement.IsEnabledProperty, CreateInactiveBinding());

        // Hooks the Pressed event, so the command fires when the press starts rather than on
        // release.
        var behavior = new EventToCommandBehavior { EventName = "Pressed" };
        behavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("TabSelectedCommand"));
        behavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("TabSelectedCommandParameter"));
        button.Behaviors.Add(behavior);

        return button;
    }

    private Binding CreateInactiveBinding()
    {
        // Uses InverseBoolConverter from application resources. If that key is missing,
        // AppResource yields null.
        return new Binding("IsActive", converter: (IValueConverter)AppResource("InverseBoolConverter"), source: this);
    }

    /// <summary>
    /// Adds one trigger per IsActive state, each setting the same property. For example, the
    /// indicator passes 1d and 0d for opacity.
    /// </summary>
    private Style CreateActiveStyle(Type targetType, BindableProperty property, object activeValue, object inactiveValue)
    {
        var style = new Style(targetType);
        style.Triggers.Add(CreateActiveTrigger(targetType, "True", property, activeValue));
        style.Triggers.Add(CreateActiveTrigger(targetType, "False", property, inactiveValue));
        return style;
    }

    /// <summary>
    /// The bound IsActive value is compared against the string state "True" or "False".
    /// </summary>
    private DataTrigger CreateActiveTrigger(Type targetType, string state, BindableProperty property, object value)
    {
        var trigger = new DataTrigger(targetType)
        {
            Binding = new Binding("IsActive", source: this),
            Value = state
        };
        trigger.Setters.Add(new Setter { Property = property, Value = value });
        return trigger;
    }

    private static object AppResource(string key)
    {
        // Returns null when there is no current Application or when the key is absent. Each caller
        // casts this result directly.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            return value;
        return null;
    }

    private static object Translate(string key)
    {
        // Resolves the key through the translation markup extension outside of XAML, passing a
        // null service provider.
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }
}

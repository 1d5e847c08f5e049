using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.Common.Maui.Controls;

public partial class TabButton : ContentView
{
    public static readonly BindableProperty BackgroundImageSourceProperty =
        BindableProperty.Create(
            nameof(BackgroundImageSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

    /// <summary>
    /// Inactive variant of the background image, paired with IsActive.
    /// </summary>
    public static readonly BindableProperty BackgroundImageInactiveSourceProperty =
        BindableProperty.Create(
            nameof(BackgroundImageInactiveSource),
            typeof(ImageSource),
            typeof(TabButton),
            null);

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
    /// Defaults to true, so a button whose orientation is never set is treated as portrait.
    /// </summary>
    public static readonly BindableProperty PortraitOrientationProperty =
        BindableProperty.Create(
            nameof(PortraitOrientation),
            typeof(bool),
            typeof(TabButton),
            true);

    /// <summary>
    /// Typed as IAsyncRelayCommand&lt;object&gt;, so a binding to a plain ICommand will not be
    /// accepted by this property.
    /// </summary>
    public static readonly BindableProperty TabSelectedCommandProperty =
        BindableProperty.Create(
            nameof(TabSelectedCommand),
            typeof(IAsyncRelayCommand<object>),
            typeof(TabButton),
            null);

    /// <summary>
    /// Passed as the argument when TabSelectedCommand runs.
    /// </summary>
    public static readonly BindableProperty TabSelectedCommandParameterProperty =
        BindableProperty.Create(
            nameof(TabSelectedCommandParameter),
            typeof(object),
            typeof(TabButton),
            null);
}

using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.Common.Maui.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TabButton : ContentView
{
    public TabButton()
    {
        // This must run first so the controls declared in the XAML exist before any bound property
        // is applied to them.
        InitializeComponent();
    }

    /// <summary>
    /// The converter lets XAML give these image properties as plain strings, which are turned into
    /// ImageSource values.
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
        // No cast here, so the parameter passes through as whatever object was bound, including
        // null.
        get => GetValue(TabSelectedCommandParameterProperty);
        set => SetValue(TabSelectedCommandParameterProperty, value);
    }

    public IAsyncRelayCommand<object> TabSelectedCommand
    {
        // The getter casts, so a bound value that is not an IAsyncRelayCommand<object> throws
        // InvalidCastException when this property is read.
        get => (IAsyncRelayCommand<object>)GetValue(TabSelectedCommandProperty);
        set => SetValue(TabSelectedCommandProperty, value);
    }
}

/*
 * A reusable drive-mode button view that exposes its images, its own mode, the selected mode and a
 * change command as bindable properties, so a page can set them from markup or bindings. Each
 * property is stored in the BindableObject value store through GetValue and SetValue rather than
 * in fields. The constructor only loads the paired markup.
 */
using TorlaNor.Abstractions;
using System.ComponentModel;
using System.Windows.Input;

namespace TorlaNor.Views.TuningPro.Controls;

public partial class DriveModeButton : ContentView
{
    /// <summary>
    /// Registered one-way with a null default, so the value flows from the binding source into the
    /// view and reads as null until something sets it.
    /// </summary>
    public static readonly BindableProperty PressedImageSourceProperty = BindableProperty.Create(nameof(PressedImageSource), typeof(ImageSource), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    /// <summary>
    /// The converter lets a plain string attribute in XAML, such as a file name, be turned into an
    /// ImageSource.
    /// </summary>
    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource PressedImageSource
    {
        get => (ImageSource)GetValue(PressedImageSourceProperty);
        set => SetValue(PressedImageSourceProperty, value);
    }

    /// <summary>
    /// Typed as string rather than ImageSource, so the raw text is stored as given and no converter
    /// is attached.
    /// </summary>
    public static readonly BindableProperty UnpressedImageSourceProperty = BindableProperty.Create(nameof(UnpressedImageSource), typeof(string), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    public string UnpressedImageSource
    {
        get => (string)GetValue(UnpressedImageSourceProperty);
        set => SetValue(UnpressedImageSourceProperty, value);
    }

    public static readonly BindableProperty OverlayImageSourceProperty = BindableProperty.Create(nameof(OverlayImageSource), typeof(ImageSource), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource OverlayImageSource
    {
        get => (ImageSource)GetValue(OverlayImageSourceProperty);
        set => SetValue(OverlayImageSourceProperty, value);
    }

    public static readonly BindableProperty DriveModeProperty = BindableProperty.Create(nameof(DriveMode), typeof(DriveMode), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    public DriveMode DriveMode {
        get => (DriveMode)GetValue(DriveModeProperty);
        set => SetValue(DriveModeProperty, value);
    }

    /// <summary>
    /// Held separately from DriveMode; this class stores both values but never compares them
    /// itself.
    /// </summary>
    public static readonly BindableProperty CurrentDriveModeProperty = BindableProperty.Create(nameof(CurrentDriveMode), typeof(DriveMode), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    public DriveMode CurrentDriveMode {
        get => (DriveMode)GetValue(CurrentDriveModeProperty);
        set => SetValue(CurrentDriveModeProperty, value);
    }

    /// <summary>
    /// The command is only stored here; nothing in this class invokes it.
    /// </summary>
    public static readonly BindableProperty ChangeDriveModeCommandProperty = BindableProperty.Create(nameof(ChangeDriveModeCommand), typeof(ICommand), typeof(DriveModeButton), null, BindingMode.OneWay, null, null, null, null, null);

    public ICommand ChangeDriveModeCommand {
        get => (ICommand)GetValue(ChangeDriveModeCommandProperty);
        set => SetValue(ChangeDriveModeCommandProperty, value);
    }

    public DriveModeButton()
    {
        // Builds the visual children from the paired markup; they do not exist until this call
        // returns.
        InitializeComponent();
    }
}

/*
 * An Image that acts as a button: a tap recognizer added at construction runs the bound Command
 * with CommandParameter, raises ItemTapped, and then may play a shrink-and-restore scale animation
 * depending on Animate. Clearing the binding context also clears the image source.
 */
using System.Windows.Input;
using TorlaNor.Abstractions;

namespace TorlaNor.Common.Maui.Gui;

public class ImageButton : Image
{
    /// <summary>
    /// Starts with an empty delegate, so Invoke needs no null check even with no subscribers.
    /// </summary>
    public event EventHandler ItemTapped = delegate { };

    public ImageButton()
    {
        Initialize();
    }

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command),
        typeof(ICommand),
        typeof(ImageButton),
        default(ICommand),
        BindingMode.OneWay);

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
        nameof(CommandParameter),
        typeof(object),
        typeof(ImageButton),
        default(object),
        BindingMode.OneWay);

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public static readonly BindableProperty AnimateProperty = BindableProperty.Create(
        nameof(Animate),
        typeof(DriveMode),
        typeof(ImageButton),
        default(DriveMode),
        BindingMode.OneWay);

    public DriveMode Animate
    {
        get => (DriveMode)GetValue(AnimateProperty);
        set => SetValue(AnimateProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (Equals(BindingContext, null))
        {
            Source = null;
        }
    }

    /// <summary>
    /// A new Command is built on each read; Initialize reads it once per call.
    /// </summary>
    private ICommand TransitionCommand => new Command(async () =>
    {
        
        Command?.Execute(CommandParameter);
        ItemTapped.Invoke(this, EventArgs.Empty);
        // The animation runs for every other DriveMode value, after the command and the event have
        // already fired. It scales to 82% over 200 ms and back over 200 ms, 400 ms in total.
        if (Animate == DriveMode.None || Animate == DriveMode.FourWheel)
        {
            return;
        }
        await this.ScaleTo(0.82, 200, Easing.SinIn);
        await this.ScaleTo(1, 200, Easing.SinIn);
    });

    /// <summary>
    /// Public; each call adds another recognizer, so calling it again after construction makes one
    /// tap run the command and the event once more.
    /// </summary>
    public void Initialize()
    {
        GestureRecognizers.Add(
            new TapGestureRecognizer
            {
                Command = TransitionCommand,
            });
    }
}

/*
 * Builds a round icon button out of a Border. The constructor binds the inner Image's source and
 * tint, the tap gesture's command, and the border's width and corner shape to this control's own
 * bindable properties. Setting IconSource, TintColor, TapCommand or HeightRequest after
 * construction therefore updates those parts.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;
using TorlaNor.Common.Maui.Converters;

namespace TorlaNor.Common.Maui.Controls;

/// <summary>
/// Round button showing a tinted icon; a tap runs TapCommand. The circle's diameter follows
/// HeightRequest.
/// </summary>
public class CircleButton : Border
{
    public static readonly BindableProperty IconSourceProperty =
        BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(CircleButton));

    public static readonly BindableProperty TapCommandProperty =
        BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(CircleButton));

    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(CircleButton));

    public CircleButton()
    {
        // The 15-unit margin on every side insets the icon from the edge of the circle.
        var icon = new Image { Margin = 15 };
        icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconSource), source: this));
        var tint = new IconTintColorBehavior();
        tint.SetBinding(IconTintColorBehavior.TintColorProperty, new Binding(nameof(TintColor), source: this));
        icon.Behaviors.Add(tint);

        StrokeThickness = 0;
        // Width follows HeightRequest so the border is square, which the round shape below needs
        // in order to be a circle.
        SetBinding(WidthRequestProperty, new Binding(nameof(HeightRequest), source: this));
        // A corner radius of half the height turns the square into a circle: a HeightRequest of 60
        // gives a radius of 30.
        SetBinding(StrokeShapeProperty, new Binding(nameof(HeightRequest), source: this,
            converter: new FuncConverter(h => new RoundRectangle { CornerRadius = (double)h / 2 })));

        var tap = new TapGestureRecognizer();
        // The command is bound rather than copied, so a TapCommand set after construction still
        // runs on a tap.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TapCommand), source: this));
        GestureRecognizers.Add(tap);

        Content = icon;
    }

    public ImageSource IconSource
    {
        get => (ImageSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    public ICommand TapCommand
    {
        get => (ICommand)GetValue(TapCommandProperty);
        set => SetValue(TapCommandProperty, value);
    }

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/*
 * Extends the slider so every value change runs a bound command with the value snapped to the
 * nearest multiple of 30 and passed as an int.
 */
using System;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace TorlaNor.Common.Maui.Controls;

public class SliderEx : Slider
{
    public static readonly BindableProperty ValueChangedCommandProperty =
        BindableProperty.Create(nameof(ValueChangedCommand), typeof(ICommand), typeof(SliderEx), default(ICommand),
            BindingMode.OneWay);

    private readonly int _timerStepFrequency = 30;

    public SliderEx()
    {
        ValueChanged += (sender, e) =>
        {
            // Math.Round uses banker's rounding, so 44 gives 1.47, which rounds to 1 and sends 30,
            // while 75 gives 2.5, which rounds to 2 and sends 60.
            var value = System.Math.Round(e.NewValue / _timerStepFrequency);

            Execute(ValueChangedCommand, value * _timerStepFrequency);
        };
    }

    public ICommand ValueChangedCommand
    {
        get => (ICommand)GetValue(ValueChangedCommandProperty);
        set => SetValue(ValueChangedCommandProperty, value);
    }

    private static void Execute(ICommand command, double value)
    {
        if (command is null) return;
        if (command.CanExecute((int)value)) command.Execute((int)value);
    }
}

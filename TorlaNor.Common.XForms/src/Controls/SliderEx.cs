/*
 * Extends the Xamarin.Forms slider so each value change is snapped to the nearest multiple of 30
 * and handed as an int to a bindable command.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Controls
{
    public class SliderEx : Slider
    {
        private readonly int _timerStepFrequency = 30;

        public SliderEx()
        {
            base.ValueChanged += (sender, e) =>
            {
                // Example: 44 gives 1.47, which rounds to 1, so 30 is sent; 45 gives 1.5, which
                // Math.Round rounds to the even 2, so 60 is sent.
                double rounded = Math.Round(e.NewValue / _timerStepFrequency);
                Execute(ValueChangedCommand, rounded * _timerStepFrequency);
            };
        }

        public ICommand ValueChangedCommand
        {
            get => (ICommand)GetValue(ValueChangedCommandProperty);
            set => SetValue(ValueChangedCommandProperty, value);
        }

        private static void Execute(ICommand command, double value)
        {
            // With no command bound, value changes are ignored.
            if (command == null)
                return;

            // CanExecute and Execute both get the value cast to int; snapped values are
            // whole numbers, so nothing is lost.
            if (command.CanExecute((int) value))
                command.Execute((int) value);
        }

        /// <summary>
        /// One-way binding lets the command flow from the binding source into the slider.
        /// </summary>
        public static readonly BindableProperty ValueChangedCommandProperty =
            BindableProperty.Create("ValueChangedCommand",
                typeof(ICommand),
                typeof(SliderEx),
                null,
                BindingMode.OneWay
            );
    }
}

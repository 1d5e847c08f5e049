/*
 * Extends the MAUI Entry so that every text change runs a bindable validator command with the
 * current text, and drops focus once the text length reaches MaxLength.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace TorlaNor.Common.Maui.Controls
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
            TextChanged += CustomEntry_TextChanged;
        }

        public static readonly BindableProperty ValidatorProperty =
        BindableProperty.Create(
            "Validator",
            typeof(ICommand),
            typeof(CustomEntry));

        public ICommand Validator
        {
            get { return (ICommand)GetValue(ValidatorProperty); }
            set { SetValue(ValidatorProperty, value); }
        }

        private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs before the length check on each change, including when the text is cleared;
            // with no Validator bound, nothing is run.
            Validator?.Execute(Text);

            if (Text is not null && Text.Count() == MaxLength)
            {
                Unfocus();
            }
        }
    }
}

/*
 * Trims Entry text that starts with 1, 4, 6 or 7 and holds any non-digit by dropping its last
 * character. Text that starts with any other character, or is empty or whitespace, stays as typed.
 * One static handler is attached to each entry on attach and removed on detach.
 */
using System;
using System.Linq;

using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Behaviors
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo (Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo (entry);
        }

        protected override void OnDetachingFrom (Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom (entry);
        }

        static void OnEntryTextChanged (object sender, TextChangedEventArgs args)
        {
            if (!string.IsNullOrWhiteSpace (args.NewTextValue))
            {
                // For "12a" this is false and the first character is '1', so the text becomes
                // "12"; for "a12" the first character matches no branch, so nothing changes.
                var inputContainsOnlyDigits = args.NewTextValue.ToCharArray().All (Char.IsDigit);
                var firstDigit = args.NewTextValue.FirstOrDefault();
                
                if (firstDigit == '1')
                {
                    ((Entry) sender).Text = inputContainsOnlyDigits ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
                }
                else if (firstDigit == '4' || firstDigit == '6' || firstDigit == '7')
                {
                    ((Entry) sender).Text = inputContainsOnlyDigits ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
                }
            }
        }
    }
}

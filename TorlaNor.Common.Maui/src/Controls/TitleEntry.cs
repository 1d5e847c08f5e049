/*
 * Entry that focuses itself when IsFocusedMode becomes true: after a 100 ms delay, it focuses on
 * the main thread and moves the cursor to the end of its text.
 */
namespace TorlaNor.Common.Maui.Controls;

public class TitleEntry : Entry 
{
    public static readonly BindableProperty IsFocusedModeProperty = BindableProperty.Create(
        nameof(IsFocusedMode),
        typeof(bool),
        typeof(TitleEntry),
        false,
        propertyChanged: OnIsFocusedModePropertyChanged);

    public bool IsFocusedMode
    {
        get => (bool)GetValue(IsFocusedModeProperty);

        set => SetValue(IsFocusedModeProperty, value);
    }

    private static async void OnIsFocusedModePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Setting the property to false does nothing, so focus is never taken away here.
        if ((bool)newValue)
        {
            await Task.Delay(100);

            Device.BeginInvokeOnMainThread(() =>
            {
                var titleEntry = bindable as TitleEntry;

                if (titleEntry != null)
                {
                    titleEntry.Focus();
                    // A null Text gives position 0, and "abc" gives 3.
                    titleEntry.CursorPosition = titleEntry.Text?.Length ?? 0;
                }
            });
        }
    }
}

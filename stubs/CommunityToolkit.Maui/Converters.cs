// Stand-in for the MAUI Community Toolkit's value converters that the app's XAML and code name.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>true becomes false and back.</summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b ? !b : throw new ArgumentException("Value is not a bool.", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, targetType, parameter, culture);
    }

    /// <summary>Any number but 0 is true.</summary>
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is int i ? i != 0 : throw new ArgumentException("Value is not an int.", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b ? (b ? 1 : 0) : throw new ArgumentException("Value is not a bool.", nameof(value));
    }

    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>A ListView's ItemTapped event becomes the tapped item.</summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value == null ? null : value is ItemTappedEventArgs e ? e.Item : throw new ArgumentException("Value is not ItemTappedEventArgs.", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>A ListView's ItemSelected event becomes the selected item.</summary>
    public class SelectedItemEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value == null ? null : value is SelectedItemChangedEventArgs e ? e.SelectedItem : throw new ArgumentException("Value is not SelectedItemChangedEventArgs.", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}

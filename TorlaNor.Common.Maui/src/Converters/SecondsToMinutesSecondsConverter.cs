using System;
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters
{
    /// <summary>
    /// Simple converter, to output a delta time (in seconds) to a clean minutes:seconds 1:20 output
    /// </summary>
    public class SecondsToMinutesSecondsConverter : IValueConverter
    {
        /// <summary>
        /// Converter function
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>string represration for value</returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Any cast failure, such as a long, a string or a double value, is swallowed and shows
            // an empty text.
            try
            {
                // Unboxing to int? succeeds only for a boxed int or null. Null yields an empty
                // string rather than "0:00".
                int? secs = (int?)value;
                return secs.HasValue ? SecondsToFormattedString(secs.Value) : "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// ConvertBack not implemented
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>int represration for context</returns>
        public object ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            //in our case, we won't need back. we MIGHT need this if we do a picker for example
            return 0;
        }
        /// <summary>
        /// TotalMinutes is not capped at 60, so 3725 seconds gives "62:05". Negative input gives a
        /// negative minute and seconds, for example -80 gives "-1:-20".
        /// </summary>
        private static string SecondsToFormattedString(int seconds, string format = "{0}:{1:00}")
        {
            var t = TimeSpan.FromSeconds(seconds);
            return string.Format(format, (int)t.TotalMinutes, t.Seconds);
        }
    }
}

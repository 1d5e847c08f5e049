/*
 * Rounds a duration in seconds to the nearest multiple of 30 and formats it as minutes:seconds,
 * such as "1:30", for display. ConvertBack does not rebuild a value and always returns 0.
 */
using System;
using System.Globalization;

namespace TorlaNor.Common.Maui.Converters
{
    public class SecondsToMinutesSecondsStepsConverter : IValueConverter
    {
        private readonly int _timerStepFrequency = 30;

        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // value must be a boxed int. Math.Round uses midpoint-to-even, so 75 s gives 2.5, then
            // 2, then 60 s and "1:00", while 105 s gives 3.5, then 4, then 120 s and "2:00".
            double result = System.Math.Round((int)value / (double)_timerStepFrequency);
            if (!int.TryParse(result.ToString(CultureInfo.InvariantCulture), out var valueToFormat))
            {
                return "0:00";
            }
            return SecondsToFormattedString(valueToFormat * _timerStepFrequency);
        }

        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            //in our case, we won't need back. we MIGHT need this if we do a picker for example
            return 0;
        }

        private static string SecondsToFormattedString(int seconds, string format = "{0}:{1:00}")
        {
            var t = TimeSpan.FromSeconds(seconds);
            return string.Format(format, (int)t.TotalMinutes, t.Seconds);
        }
    }
}

/*
 * Converts temperatures between Celsius and Fahrenheit in both directions; for example, 100 °C
 * gives 212 °F and back.
 */
namespace TorlaNor.Common.Helpers
{
    public static class TemperatureHelpers
    {
        public static double CelsiusToFahrenheit(this double celsius) => 
            (celsius * 9 / 5) + 32;

        /// <summary>
        /// The cast makes the call pick the double overload. Without it, this method would call
        /// itself forever.
        /// </summary>
        public static double CelsiusToFahrenheit(this int celsius) => 
            CelsiusToFahrenheit((double)celsius);

		public static double FahrenheitToCelsius(this double fahrenheit) =>
			(fahrenheit - 32) * 5 / 9;

        public static double FahrenheitToCelsius(this int fahrenheit) =>
            FahrenheitToCelsius((double)fahrenheit);
    }
}

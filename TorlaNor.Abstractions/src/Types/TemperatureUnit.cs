/*
 * Two temperature units, with Celsius as 0 and Fahrenheit as 1.
 */
namespace TorlaNor.Abstractions.Types
{
    public enum TemperatureUnit
    {
        Celsius,
        Fahrenheit
    }
}

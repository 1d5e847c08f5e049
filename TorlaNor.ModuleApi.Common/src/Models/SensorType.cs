/*
 * Sensor kinds with explicit codes; None is 0 and thus the default.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    public enum SensorType
    {
        None = 0,
        Analog = 1,
        Sent = 2,
        Frequency = 3,
        Pwm = 4
    }
}

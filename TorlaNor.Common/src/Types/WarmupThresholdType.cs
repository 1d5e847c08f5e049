/*
 * Lists three warmup threshold kinds: a timer, oil temperature or coolant temperature.
 */
namespace TorlaNor.Common.Types
{
    public enum WarmupThresholdType
    {
        Timer,
        OilTemperature,
        CoolantTemperature
    }
}

/*
 * Outcome of a serial number check: validity, Bluetooth support and the module generation found.
 */
namespace TorlaNor.Abstractions.SerialNumberValidation
{
    public interface ISerialNumberValidatorResult
    {
        bool IsValid { get; set; }
        bool HasBluetooth { get; set; }
        ModuleGenerationVersion ModuleGeneration { get; set; }
    }
}

/*
 * Settable result of a serial number check, extended by the tuning and Xlr result types.
 */
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;

namespace TorlaNor.Models;

public class SerialNumberValidatorResult : ISerialNumberValidatorResult
{
    public bool IsValid { get; set; }

    public bool HasBluetooth { get; set; }

    public ModuleGenerationVersion ModuleGeneration { get; set; }
}

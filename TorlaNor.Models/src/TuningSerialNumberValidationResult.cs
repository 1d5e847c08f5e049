/*
 * Serial number check result that also carries the tuning module variant.
 */
namespace TorlaNor.Models;

public class TuningSerialNumberValidationResult : SerialNumberValidatorResult
{
    public TuningModuleType TuningModuleType { get; set; }
}

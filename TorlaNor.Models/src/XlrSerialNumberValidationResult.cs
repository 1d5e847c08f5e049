/*
 * Serial number check result with an extra IsPre2019Model flag.
 */
namespace TorlaNor.Models;

public class XlrSerialNumberValidationResult : SerialNumberValidatorResult
{
    public bool IsPre2019Model { get; set; }
}

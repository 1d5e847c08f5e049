/*
 * A result with no members of its own, returned when a serial matches no product family.
 */
using TorlaNor.Models;

namespace TorlaNor.TuningPro.Models
{
    public class TuningProSerialNumberValidationResult : SerialNumberValidatorResult
    {
    }
}

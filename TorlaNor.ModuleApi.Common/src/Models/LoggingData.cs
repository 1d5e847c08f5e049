/*
 * Nullable sequences of unsigned 16-bit input and output values.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class LoggingData
{
    public IEnumerable<ushort>? InputValues { get; set; }
            
    public IEnumerable<ushort>? OutputValues { get; set; }
}

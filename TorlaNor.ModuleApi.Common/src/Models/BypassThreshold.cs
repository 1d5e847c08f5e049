/*
 * Pair of unsigned 16-bit lower and higher threshold values.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class BypassThreshold
{
    public ushort LowerThreshold { get; set; }

    public ushort HigherThreshold { get; set; }
}

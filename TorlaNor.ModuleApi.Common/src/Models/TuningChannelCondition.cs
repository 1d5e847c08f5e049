/*
 * A channel byte with lower and higher unsigned 16-bit bounds.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class TuningChannelCondition
{
    public byte Channel { get; set; }

    public ushort Lower { get; set; }

    public ushort Higher { get; set; }
}

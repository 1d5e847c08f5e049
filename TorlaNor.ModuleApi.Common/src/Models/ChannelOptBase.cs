/*
 * Names an optimization type together with a byte-sized channel and mapping number.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class ChannelOptBase
{
    public OptimizationType OptimizationType { get; set; }

    public byte Channel { get; set; }

    public byte Mapping { get; set; }
}

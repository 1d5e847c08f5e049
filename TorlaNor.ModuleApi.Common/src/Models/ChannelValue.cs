/*
 * One channel's sensor type with its unsigned 32-bit input and output values, keyed by a byte
 * index.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class ChannelValue
{
    public byte ChannelIndex { get; set; }

    public SensorType SensorType { get; set; }

    public uint InputValue { get; set; }

    public uint OutputValue { get; set; }
}

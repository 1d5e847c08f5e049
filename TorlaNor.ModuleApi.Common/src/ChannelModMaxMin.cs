/*
 * Plain data holder for one channel's switch byte and 16-bit output limits.
 */
namespace TorlaNor.ModuleApi.Common;
public class ChannelModMaxMin
{
    public byte Channel { get; set; }

    public byte Switch { get; set; }

    public ushort OutMin { get; set; }

    public ushort OutMax { get; set; }
}

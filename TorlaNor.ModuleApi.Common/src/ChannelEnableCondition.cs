/*
 * Settings holder for one channel: per-channel enable flags plus timer and counter switches, both
 * off by default.
 */
namespace TorlaNor.ModuleApi.Common;

public class ChannelEnableCondition
{
    public byte Channel { get; set; }

    public IList<bool> Channels { get; set; }

    public bool Timer { get; set; } = false;

    public bool Counter { get; set; } = false;  
}

/*
 * Option data for a channel: a type, an input channel, a count and parallel short arrays of
 * triggers and values.
 */
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common;
public class ChannelOpt3D : ChannelOptBase
{
    public byte Type { get; set; }

    public byte InputChannel { get; set; }

    public byte Count { get; set; }

    public short[] Triggers { get; set; }

    public short[] DecValues { get; set; }

}

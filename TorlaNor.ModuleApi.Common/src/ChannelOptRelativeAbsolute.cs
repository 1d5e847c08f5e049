/*
 * Channel option holding a count with parallel short arrays of triggers and values, without the
 * type or input channel of ChannelOpt3D.
 */
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common;
public class ChannelOptRelativeAbsolute : ChannelOptBase
{
    public byte Count { get; set; }

    public short[] Triggers { get; set; }

    public short[] DecValues { get; set; }
}

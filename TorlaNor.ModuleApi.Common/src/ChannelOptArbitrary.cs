/*
 * Channel option holding a count with parallel short arrays of X and Y values; ChannelOptXLR
 * builds on it.
 */
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common
{
    public class ChannelOptArbitrary: ChannelOptBase
    {
        public byte Count { get; set; }

        public short[] Xs { get; set; }

        public short[] Ys { get; set; }
    }
}

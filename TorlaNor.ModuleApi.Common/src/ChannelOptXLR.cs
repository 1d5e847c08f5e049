/*
 * Extends the X/Y point option with a 16-bit offset, a range byte, and unsigned Amin/Amax and
 * Pmin/Pmax pairs.
 */
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.ModuleApi.Common;
public class ChannelOptXLR : ChannelOptArbitrary
{
    public ushort Offset { get; set; }

    public byte Range { get; set; }

    public ushort Amin { get; set; }

    public ushort Amax { get; set; }

    public ushort Pmin { get; set; }

    public ushort Pmax { get; set; }


}

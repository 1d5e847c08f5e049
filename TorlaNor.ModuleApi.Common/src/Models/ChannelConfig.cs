/*
 * Plain settings holder for one channel, with integer codes, an unsigned 16-bit timing value and
 * two X/Y integer pairs.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class ChannelConfig
{
    public int ChannelNumber { get; set; }

    public int ChannelType { get; set; }

    public int ChannelConversion { get; set; }

    public int SentSensorType { get; set; }

    public ushort Timing { get; set; }

    public int X1 { get; set; }
    public int Y1 { get; set; }
    public int X2 { get; set; }
    public int Y2 { get; set; }
}

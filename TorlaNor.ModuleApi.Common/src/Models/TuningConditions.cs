/*
 * Channel byte with lower and higher unsigned 16-bit bounds plus a byte count.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class TuningConditions
{
    public byte Channel { get; set; }

    public ushort Lower { get; set; }

    public ushort Higher { get; set; }

    public byte Count { get; set; }
}

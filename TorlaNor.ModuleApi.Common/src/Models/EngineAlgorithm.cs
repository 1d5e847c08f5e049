/*
 * Byte channel and type codes with an unsigned 16-bit lower trigger value.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class EngineAlgorithm
{
    public byte Channel { get; set; }
            
    public ushort LowerTrigger { get; set; }
            
    public byte Type { get; set; }
}

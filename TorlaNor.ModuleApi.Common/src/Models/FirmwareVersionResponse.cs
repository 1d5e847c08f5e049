/*
 * Device identity and version details; the nullable members may stay unset, while processor type,
 * error, channel count and mapping count default to zero.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class FirmwareVersionResponse
{
    public string? BootloaderVersion { get; set; }

    public string? FwVersion { get; set; }

    public char? FwType { get; set; }

    public string? HardwareVersion { get; set; }

    public long? SerialNumber { get; set; }

    public int? CrsType { get; set; }

    public byte ProcessorType { get; set; }

    public int Error { get; set; }

    public byte NoOfChannels { get; set; }

    public byte NoOfMappings { get; set; }

}

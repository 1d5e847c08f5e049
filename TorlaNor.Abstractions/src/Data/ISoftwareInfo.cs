/*
 * Describes a config file by its name, version and text content, with a ForceReset flag beside
 * them.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface ISoftwareInfo
    {
        string ConfigFileName { get; set; }
        string ConfigFileVersion { get; set; }
        bool ForceReset { get; set; }
        string ConfigFileContent { get; set; }
    }
}

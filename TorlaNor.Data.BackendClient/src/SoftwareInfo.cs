/*
 * Plain holder for a config file's name, version, reset flag and content, filled by
 * CarSoftwareData.
 */
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient
{
    public class SoftwareInfo : ISoftwareInfo
    {
        public string? ConfigFileName { get; set; }
        public string? ConfigFileVersion { get; set; }
        public bool ForceReset { get; set; }
        public string? ConfigFileContent { get; set; }
    }
}

/*
 * Settable holder for a software config file; GetCarSoftwareDataAsync fills only its name and
 * decoded content.
 */
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient.V2;

public class SoftwareInfo : ISoftwareInfo
{
    public string ConfigFileName    { get; set; }
    public string ConfigFileVersion { get; set; }
    public bool   ForceReset        { get; set; }
    public string ConfigFileContent { get; set; }
}

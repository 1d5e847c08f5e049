using System.Text.Json.Serialization;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;

namespace TorlaNor.Data.BackendClient.V2;

/// <summary>
/// The OBDError/listAll answer: the code list with the backend's success flag and list version.
/// </summary>
public class ObdErrorListResponse : ObdErrorList
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("version")]
    public int? Version { get; set; }
}

/// <summary>
/// The same answer read for its version alone.
/// </summary>
public class ObdLanguageVersionResponse
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("version")]
    public int? Version { get; set; }
}

/// <summary>
/// The softwareFileContent answer: the config file as Base64.
/// </summary>
public class SoftwareFileData
{
    [JsonPropertyName("configFileContent")]
    public string ConfigFileContent { get; set; }
}

/// <summary>
/// The report answer.
/// </summary>
public class ReportResponse
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }
}

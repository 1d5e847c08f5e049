/*
 * Reads an embedded XML resource named app.config from an assembly, either passed in or loaded by
 * name, and copies values from its config root into properties once, at construction. Both
 * constructors run LoadData, so every property except CanHaveXlr is fixed once the object exists.
 * CanHaveXlr has a public setter and is not read from the file.
 */
using TorlaNor.Common.EmbeddedResource;
using TorlaNor.Data.Abstractions.Configuration;
using System;
using System.Reflection;
using System.Xml.Linq;

namespace TorlaNor.Data.Configuration;

public class ConfigurationService : IConfigurationService
{
    public ConfigurationService(string assemblyName = "TorlaNor.Plus")
    {
        // Assembly.Load throws if no assembly with this name can be resolved, so construction
        // fails instead of yielding an empty configuration.
        var assembly = Assembly.Load(new AssemblyName(assemblyName));
        LoadData(assembly);
    }

    public ConfigurationService(Assembly assembly)
    {
        LoadData(assembly);
    }

    public string AppCenterAndroidSecretKey { get; private set; }
    public string AppCenterIosSecretKey { get; private set; }

    [Obsolete("This property is obsolete. Use V2 backend structures.")]
    public string TorlaNorBackendRootUrl { get; private set; }

    [Obsolete("This property is obsolete. Use V2 backend structures.")]
    public string TorlaNorStlBackendRootUrl { get; private set; }

    public string TorlaNorBackendRootV2Url { get; private set; }

    [Obsolete("This property is obsolete. Use V2 backend structures.")]
    public string TorlaNorBackendUserId { get; private set; }

    [Obsolete("This property is obsolete. Use V2 backend structures.")]
    public string TorlaNorBackendAppKey { get; private set; }

    public bool DisplayFullVersion { get; private set; }

    /// <summary>
    /// LoadData never sets this, so it stays false until a caller assigns it.
    /// </summary>
    public bool CanHaveXlr { get; set; }

    public int OdbStatusServiceRefreshInMilliSeconds { get; private set; }

    void LoadData(Assembly assembly)
    {
        string contents = ResourceLoader.GetEmbeddedResourceString(assembly, "app.config");
        // Element returns null if the root is not named config, and the lookups below would then
        // throw NullReferenceException.
        XElement xmlResult = XDocument.Parse(contents).Element("config");

        // These seven lookups read .Value with no null check, so any missing element makes
        // LoadData, and with it the constructor, throw.
        AppCenterAndroidSecretKey = xmlResult.Element("appCenterAndroidSecretKey").Value;
        AppCenterIosSecretKey = xmlResult.Element("appCenterIosSecretKey").Value;
        TorlaNorBackendRootUrl = xmlResult.Element("torlaNorBackendRootUrl").Value;
        TorlaNorBackendRootV2Url = xmlResult.Element("torlaNorBackendRootV2Url").Value;
        TorlaNorStlBackendRootUrl = xmlResult.Element("torlaNorStlBackendRootUrl").Value;
        TorlaNorBackendUserId = xmlResult.Element("torlaNorBackendUserId").Value;
        TorlaNorBackendAppKey = xmlResult.Element("torlaNorBackendAppKey").Value;
        // A missing or non-numeric element falls back to 15000: an element holding 5000 gives
        // 5000, while "abc" or no element gives 15000.
        OdbStatusServiceRefreshInMilliSeconds = int.TryParse(xmlResult.Element("odbStatusServiceRefreshInMilliSeconds")?.Value ?? "", out var interval) ? interval : 15000;
        // A missing element parses as "true", and an unparsable value such as "yes" also falls
        // back to true. Only a case-insensitive "false" turns the flag off.
        DisplayFullVersion = bool.TryParse(xmlResult.Element("displayFullVersion")?.Value ?? "true", out var fullVersion) ? fullVersion : true;
    }
}

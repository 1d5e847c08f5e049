using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TorlaNor.Common.EmbeddedResource;

public static class ResourceLoader
{
    /// <summary>
    /// Reads the embedded resource whose manifest name ends with the given file name (the
    /// assembly's namespace and folders come before it). Throws when no such resource exists.
    /// </summary>
    public static string GetEmbeddedResourceString(Assembly assembly, string resourceFileName)
    {
        var resourceName = assembly.GetManifestResourceNames()
            .FirstOrDefault(name => name.Equals(resourceFileName, StringComparison.OrdinalIgnoreCase)
                                    || name.EndsWith("." + resourceFileName, StringComparison.OrdinalIgnoreCase))
            ?? throw new FileNotFoundException($"Embedded resource {resourceFileName} not found in {assembly.GetName().Name}");

        using var stream = assembly.GetManifestResourceStream(resourceName);
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}

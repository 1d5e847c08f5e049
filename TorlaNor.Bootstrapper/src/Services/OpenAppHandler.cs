using Microsoft.Maui.ApplicationModel;
using TorlaNor.Abstractions.System;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Opens another app through the system launcher; false when nothing handles the address.
/// </summary>
public class OpenAppHandler : IAppHandler
{
    public async Task<bool> LaunchApp(string uri)
    {
        try
        {
            return await Launcher.Default.TryOpenAsync(uri);
        }
        catch (Exception)
        {
            return false;
        }
    }
}

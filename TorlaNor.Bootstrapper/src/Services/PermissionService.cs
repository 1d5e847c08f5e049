using Microsoft.Maui.ApplicationModel;
using TorlaNor.Bootstrapper.Droid.Common.Permissions;
using TorlaNor.Common.Maui.SystemServices;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Asks for the Bluetooth permissions BlePermission names for the running Android version.
/// </summary>
public class PermissionService : IPermissionService
{
    public Task<PermissionStatus> RequestBlePermissionsAsync()
    {
        return Permissions.RequestAsync<BlePermission>();
    }
}

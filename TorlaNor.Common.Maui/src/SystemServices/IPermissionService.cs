using Microsoft.Maui.ApplicationModel;

namespace TorlaNor.Common.Maui.SystemServices;

/// <summary>
/// Interface defining operations related to managing permissions.
/// </summary>
public interface IPermissionService
{
    /// <summary>
    /// Requests permissions required for Bluetooth Low Energy (BLE) functionality.
    /// </summary>
    /// <returns>The status of the requested permissions.</returns>
    Task<PermissionStatus> RequestBlePermissionsAsync();
}

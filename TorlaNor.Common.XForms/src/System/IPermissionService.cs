/*
 * Asynchronously requests BLE permissions and returns the resulting permission status.
 */
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace TorlaNor.Common.XForms.System
{
    public interface IPermissionService
    {
        Task<PermissionStatus> RequestBlePermissionsAsync();
    }
}

/*
 * Turns the device flashlight on or off through Xamarin.Essentials and turns any exception, such
 * as an unsupported device or a missing permission, into a false result.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TorlaNor.Common.XForms.System
{
    public class FlashlightService : Abstractions.System.IFlashlightService
    {
        public async Task<bool> TurnOffFlashlightAsync()
        {
            try
            {
                await Flashlight.TurnOffAsync();
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> TurnOnFlashlightAsync()
        {
            try
            {
                await Flashlight.TurnOnAsync();

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

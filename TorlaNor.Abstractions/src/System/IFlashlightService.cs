/*
 * Turns the flashlight on or off asynchronously, and each call completes with a bool.
 */
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.System
{
    public interface IFlashlightService
    {
        Task<bool> TurnOnFlashlightAsync();
        Task<bool> TurnOffFlashlightAsync();
    }
}

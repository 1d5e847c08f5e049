/*
 * Switches the device flashlight on or off through MAUI's Flashlight API. It returns true on
 * success and turns any exception into false instead of letting it propagate.
 */
using TorlaNor.Abstractions.System;

using Microsoft.Maui.Devices;

namespace TorlaNor.Common.Maui.SystemServices;

public class FlashlightService : IFlashlightService
{
    public async Task<bool> TurnOffFlashlightAsync()
    {
        try
        {
            await Flashlight.TurnOffAsync();
            return true;
        }
        catch (Exception)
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
        catch (Exception)
        {
            return false;
        }
    }
}

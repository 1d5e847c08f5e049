/*
 * Reduces a car profile's module registrations to one RegisteredModules value through an extension
 * method.
 */
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Data.Helpers;

public static class CarProfileHelpers
{
    /// <summary>
    /// Returns the registered module state(Tuning, XLR, Rx, None)
    /// </summary>
    public static RegisteredModules GetRegisteredModulesTypes(this ICarProfile selectedCarProfile)
    {
        // A null profile counts as having nothing registered.
        if (selectedCarProfile == null)
            return RegisteredModules.None;

        // Rx takes priority: a profile with Rx plus Tuning or XLR still yields Rx, so this check
        // must stay first.
        if (selectedCarProfile.IsRxRegistered())
            return RegisteredModules.Rx;

        if (selectedCarProfile.IsTuningRegistered() && !selectedCarProfile.IsXlrRegistered())
            return RegisteredModules.Tuning;

        if (!selectedCarProfile.IsTuningRegistered() && selectedCarProfile.IsXlrRegistered())
            return RegisteredModules.XLR;

        if (selectedCarProfile.IsTuningRegistered() && selectedCarProfile.IsXlrRegistered())
            return RegisteredModules.TuningXlr;

        // Reached when Rx, Tuning and XLR are all unregistered.
        return RegisteredModules.None;
    }
}

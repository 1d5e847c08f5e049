/*
 * Resets OBD status monitoring for the active car profile. Monitoring is stopped, then started
 * again only when the profile's registered tuning product is an OBD product whose serial number
 * maps to generation 3.
 */
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.Shared;

public static class ObdErrorNotificationServiceHelper
{
    public static void UpdateObdErrorNotificationService(ICarProfile activeCarProfile, ISerialNumberValidatorService serialNumberValidatorService, IPeripheralsStatusMonitorService obdStatusService)
    {
        if (obdStatusService is null)
        {
            return;
        }
        
        // Stopping first means a missing profile, a missing product or another generation leaves
        // monitoring off.
        obdStatusService.StopMonitoring();
        var registeredProduct = activeCarProfile?.RegisteredTuningProduct;
        if (registeredProduct is null)
        {
            return;
        }

        var moduleGeneration = serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(registeredProduct.SerialNumber);
        if (moduleGeneration == ModuleGenerationVersion.Gen3
            && registeredProduct.IsObd
            && !obdStatusService.IsMonitoring)
        {
            obdStatusService.StartMonitoring();
        }
    }
}

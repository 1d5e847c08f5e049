/*
 * Runs the command sequences that register a peripheral with the connected hardware: a controller
 * named "remote" through the XLR device, and an OBD dongle named "Carista" through the tuning
 * device. Each sequence sends every command in order, even after one fails, and combines the
 * results at the end, so true means all of them succeeded. Any exception, cancellation included,
 * is logged and yields false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.Shared;

public static class PeripheralsRegistrationHelpers
{
    public static async Task<bool> ExecuteControllerRegistrationAsync(IChipModuleManager chipModuleManager, ICarProfilesRepository carProfilesRepository, int? selectedCarProfileId,
        ILogger logger, CancellationToken cancellationToken = default)
    {
        try
        {
            // If XlrBluetoothDevice is null, the null-conditional yields a null task. Awaiting it
            // throws NullReferenceException, which the catch turns into false.
            var command52ExecutionResult = await chipModuleManager.XlrBluetoothDevice?.SetControllerPeripheralNameAsync("remote", cancellationToken);
            var command84ExecutionResult = await chipModuleManager.XlrBluetoothDevice?.SaveSmartConfigurationAsync(cancellationToken);
            var command5eExecutionResult = await chipModuleManager.XlrBluetoothDevice?.ForceCommunicationToPeripheralAsync(cancellationToken);
            // Starts true so that a missing profile id, or a product never calibrated, skips
            // command 6B without failing the result.
            var command6BExecutionResult = true;
            if (selectedCarProfileId.HasValue)
            {
                var calibrationExecuted = await CalibrationExecutedOnActiveXlrRxProduct(carProfilesRepository, selectedCarProfileId.Value,
                    logger, cancellationToken);
                if (calibrationExecuted)
                {
                    command6BExecutionResult = await chipModuleManager.XlrBluetoothDevice?.SetSmartFeaturesAsync(true, cancellationToken);
                }
            }

            return command52ExecutionResult && command84ExecutionResult
                                            && command5eExecutionResult && command6BExecutionResult;
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Error reporting");
        }

        return false;
    }
    
    /// <summary>
    /// Test if calibration was already once successful on XLR or RX product connected to the profile
    /// </summary>
    /// <param name="carProfilesRepository">Data repository</param>
    /// <param name="selectedCarProfileId">Id of the profile to use for check</param>
    /// <param name="logger">Optional logger instance</param>
    /// <param name="cancellationToken">Optional cancellation token</param>
    /// <returns>True if connected tuning device has at least once successful calibration</returns>
    private static async Task<bool> CalibrationExecutedOnActiveXlrRxProduct(ICarProfilesRepository carProfilesRepository, int selectedCarProfileId,
        ILogger logger, CancellationToken cancellationToken = default)
    {
        try
        {
            // A null profile throws on the next line and is reported as false by the catch.
            var selectedCarProfile =
                await carProfilesRepository.GetCarProfileByIdAsync(selectedCarProfileId, true, cancellationToken);
            // An RX product takes priority: when a profile has both, the XLR product's flag is
            // never read.
            var regProduct = selectedCarProfile.HasRx ? selectedCarProfile.RegisteredRxProduct :
                selectedCarProfile.HasXlr ? selectedCarProfile.RegisteredXlrProduct : null;
            if (regProduct is null)
            {
                return false;
            }

            return regProduct.CalibrationExecuted;
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Error reporting");
        }

        return false;
    }

    public static async Task<bool> ExecuteObdDongleRegistrationAsync(IChipModuleManager chipModuleManager, ILogger logger, CancellationToken cancellationToken = default)
    {
        try
        {
            // The list-clearing command runs first, before the name is set and saved, and its
            // result counts toward the returned value like the others.
            var command33Result = await chipModuleManager.TuningBluetoothDevice?.ClearPeripheralBluetootListAsync(cancellationToken);
            var command54ExecutionResult = await chipModuleManager.TuningBluetoothDevice?.SetObdDonglePeripheralNameAsync("Carista", cancellationToken);
            var command84ExecutionResult = await chipModuleManager.TuningBluetoothDevice?.SaveSmartConfigurationAsync(cancellationToken);
            // A fixed half-second pause separates saving the configuration from forcing
            // communication, and it does not observe the cancellation token.
            await Task.Delay(500);
            var command5eExecutionResult = await chipModuleManager.TuningBluetoothDevice?.ForceCommunicationToPeripheralAsync(cancellationToken);

            return command33Result && command54ExecutionResult && command84ExecutionResult && command5eExecutionResult;
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Error reporting");
        }

        return false;
    }
}

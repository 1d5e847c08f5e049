/*
 * Attempts a configuration upgrade of the connected tuning device when automatic updates are
 * enabled. A missing or false setting ends the call at once. Otherwise one five-second token
 * bounds both updating the device from the registered product and connecting to it. Only a device
 * in the Connected state goes on to the upgrade, and only a Success status shows a confirmation
 * message. Every exception, timeouts included, is tracked and logged and never rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.Shared;

/// <summary>
/// Responsible for check and updating a connected tuning device (XLR+, Tool ...)
/// </summary>
public static class CarUpdateUploadFacade
{
    public static async Task CheckAndTryCarUpdateAsync(IRegisteredProduct registeredProduct, ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IChipModuleManager chipModuleManager, ICarConfigUpgradeFacade carConfigUpgradeFacade, IDialogService dialogService,
        ILogger logger)
    {
        try
        {
            var automaticUpdateEnabled = await torlaNorSettingsFacade.GetAutomaticUpdateEnabledSettingAsync();
            if (automaticUpdateEnabled is null or false)
            {
                return;
            }

            using var updateDeviceByRegProductAsyncCancellationTokenSource = new CancellationTokenSource();
            // The same token is passed to the connect call below, so both steps share the five
            // seconds rather than each getting its own.
            updateDeviceByRegProductAsyncCancellationTokenSource.CancelAfter(5000);
            await chipModuleManager.UpdateConnectedTuningDeviceByRegisteredProductAsync(
                registeredProduct,
                updateDeviceByRegProductAsyncCancellationTokenSource.Token);

            // Turns an expired timeout into an OperationCanceledException, which the catch below
            // records instead of going on to connect.
            updateDeviceByRegProductAsyncCancellationTokenSource.Token.ThrowIfCancellationRequested();

            await chipModuleManager.ConnectToTuningDeviceAsync(true, updateDeviceByRegProductAsyncCancellationTokenSource.Token);
            if (chipModuleManager.TuningBluetoothDevice is null or { Device.State: not Plugin.BLE.Abstractions.DeviceState.Connected })
            {
                return;
            }

            if (await carConfigUpgradeFacade.CarConfigUpgradeAsync() == CarConfigUpgradeStatus.Success)
            {
                await dialogService.DisplayMessage(Localization.TuningPro.LocalizationResources.AppResources.InfoPageTitle,
                    Localization.TuningPro.LocalizationResources.AppResources.ConfigUpgradeSuccessful,
                    Localization.TuningPro.LocalizationResources.AppResources.OkMessage);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            logger?.LogError(e, "Error executing CheckAndTryCarUpdateAsync");
        }
    }
}

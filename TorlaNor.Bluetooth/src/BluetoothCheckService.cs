/*
 * Checks that Bluetooth is usable before it is needed, guides the user through dialogs, and
 * returns whether work can go on. On Android a disabled adapter brings up a confirmation; if the
 * user agrees, Bluetooth is turned on and the result of that call is returned. On iOS a missing
 * permission opens the app settings, a disabled adapter triggers an enable request, and both cases
 * return false. Any other platform, or a device that is already ready, returns true without
 * dialogs.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common.Maui.Localization;

namespace TorlaNor.Bluetooth
{
    public class BluetoothCheckService : IBluetoothCheckService
    {
        private readonly IDialogService _dialogService;
        private readonly ISystemBluetoothService _systemBluetoothService;

        public BluetoothCheckService(ISystemBluetoothService systemBluetoothService, IDialogService dialogService)
        {
            _systemBluetoothService = systemBluetoothService;
            _dialogService = dialogService;
        }
        
        public async Task<bool> CheckBluetoothWithMessageAsync()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                if (!_systemBluetoothService.IsBluetoothEnabled)
                {
                    // Each branch that prompts first closes the loading dialog, then shows its own
                    // dialog.
                    await _dialogService.CloseLoadingDialog();
                    var displayAlert = await _dialogService.DisplayConfirmationMessage(
                                           TranslateManager.TranslateKey("BluetoothEnablingTitle"),
                                           TranslateManager.TranslateKey("BluetoothEnabling")
                                       );
                    if (displayAlert)
                    {
                        // This is the only place where the result depends on the enable call; if
                        // enabling fails, the caller gets false.
                        return _systemBluetoothService.EnableBluetooth();
                    }
                    else
                    {
                        await _dialogService.DisplayMessage(
                            TranslateManager.TranslateKey("BluetoothTitle"), 
                            TranslateManager.TranslateKey("BluetoothEnabled"),
                            TranslateManager.TranslateKey("TryAgainButton")
                        );
                        // A declined request ends in false after an informational message, and the
                        // check runs again only if the caller calls again.
                        return await Task.FromResult(false);
                    }
                }
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Permission is checked before the enabled state, so an unauthorized app never
                // reaches the enable call.
                if (_systemBluetoothService.BluetoothNotAuthorized)
                {
                    await _dialogService.CloseLoadingDialog();
                    await _dialogService.DisplayMessage(
                        TranslateManager.TranslateKey("BluetoothPermissionRequiredTitle"),
                        TranslateManager.TranslateKey("BluetoothPermissionRequiredMessage"),
                        TranslateManager.TranslateKey("OkMessage")
                    );
                    _systemBluetoothService.OpenAppSettings();
                    return await Task.FromResult(false);
                }
                else if (!_systemBluetoothService.IsBluetoothEnabled)
                {
                    await _dialogService.CloseLoadingDialog();
                    await _dialogService.DisplayMessage(
                        TranslateManager.TranslateKey("BluetoothEnablingTitle"),
                        TranslateManager.TranslateKey("BluetoothEnabling"),
                        TranslateManager.TranslateKey("OkMessage")
                    );
                    // The enable request's result is ignored and false is returned regardless, so
                    // the caller must check again after the user acts.
                    _systemBluetoothService.EnableBluetooth();
                    return await Task.FromResult(false);
                }
            }

            // Reached when the platform check passed, or on any platform other than Android and
            // iOS.
            return true;
        }
    }
}

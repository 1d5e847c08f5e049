/*
 * Sends the user to the Carista app by recording an analytics event, awaiting a dialog with
 * translated title, message and button text, and then launching the app. When the launch reports
 * failure or any step throws, it opens a translated app-store link for the current platform
 * instead.
 */
using Microsoft.AppCenter.Analytics;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.System;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Localization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace TorlaNor.Bootstrapper.Services
{
    public class OpenCaristaAppService : IOpenCaristaAppService
    {
        private readonly IAppHandler _appHandler;
        private readonly IDialogService _dialogService;

        public OpenCaristaAppService(IAppHandler appHandler, IDialogService dialogService)
        {
            _appHandler = appHandler;
            _dialogService = dialogService;
        }

        public async System.Threading.Tasks.Task GoToCaristaAsync()
        {
            Analytics.TrackEvent(TrackEventNames.GoToCarista);
            try
            {
                await _dialogService.DisplayCustomMessage("WarningPopup", TranslateManager.TranslateKey("CaristaRedirectInfoTitle"),
                    TranslateManager.TranslateKey("CaristaRedirectInfoMessage"), TranslateManager.TranslateKey("ContinueButton"));

                var openAppSuccesful = await _appHandler.LaunchApp(Device.RuntimePlatform == Device.iOS ? "carista://" : "com.prizmos.carista");
                if (!openAppSuccesful)
                {
                    await Launcher.TryOpenAsync(Device.RuntimePlatform == Device.iOS ? new System.Uri(TranslateManager.TranslateKey("CaristaAppIosLink")) : new System.Uri(TranslateManager.TranslateKey("CaristaAppAndroidLink")));
                }
            }
            catch
            {
                // Any exception from the dialog or the launch lands here, so the user is still
                // sent to the store link even when the popup fails.
                await Launcher.TryOpenAsync(Device.RuntimePlatform == Device.iOS ? new System.Uri(TranslateManager.TranslateKey("CaristaAppIosLink")) : new System.Uri(TranslateManager.TranslateKey("CaristaAppAndroidLink")));
            }
        }
    }
}

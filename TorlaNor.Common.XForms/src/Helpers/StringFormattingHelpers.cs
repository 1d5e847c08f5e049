/*
 * Builds the connection status line for the registered modules, combining the tuning part (car
 * profile name or an offline text) with an XLR or RX online or offline text. Other module values
 * fall through both blocks and return an empty string.
 */
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Common.XForms.Localization;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Common.XForms.Helpers
{
    public static class StringFormattingHelpers
    {
        public static string GetConnectionStatusMessage(RegisteredModules registeredModules, string carProfileName, IRegisteredProduct registeredTuningProduct = null, bool xlrOnline = false)
        {
            string status = string.Empty;

            if (registeredModules == RegisteredModules.All || registeredModules == RegisteredModules.Tuning)
            {
                status = registeredTuningProduct == null
                    ? TranslateManager.TranslateKey("TuningOfflineText")
                    : carProfileName;
            }

            if (registeredModules == RegisteredModules.All ||
                registeredModules == RegisteredModules.Rx ||
                registeredModules == RegisteredModules.TuningAcc)
            {
                if (xlrOnline)
                {
                    // The first placeholder adds " - " only for All, and a space always follows
                    // it. For All with a tuning product, xlrOnline true and profile name "Golf",
                    // the result is "Golf -  " plus the XlrOnlineText translation. TuningAcc uses
                    // the RX texts instead.
                    status += $"{(registeredModules == RegisteredModules.All ? " - " : "")} " +
                      $"{(registeredModules == RegisteredModules.TuningAcc ? TranslateManager.TranslateKey("RxOnlineText") : TranslateManager.TranslateKey("XlrOnlineText"))}";
                }
                else
                {
                    status += $"{(registeredModules == RegisteredModules.All ? " - " : "")} " +
                      $"{(registeredModules == RegisteredModules.TuningAcc ? TranslateManager.TranslateKey("RxOfflineText") : TranslateManager.TranslateKey("XlrOfflineText"))}";
                }

                // After the append, status is blank only when the translation came back null or
                // empty, and then the profile name is shown instead.
                if (string.IsNullOrEmpty(status) || string.IsNullOrWhiteSpace(status))
                {
                    status = carProfileName;
                }
            }

            return status;
        }
    }
}

/*
 * Derives title connection status from which modules are registered. The obsolete builder merges a
 * tuning part and an Rx/Xlr part into one localized string. The two boolean checks expose the same
 * online tests separately, for callers that format their own text.
 */
namespace TorlaNor.Common.Maui.Helpers;

using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Common.Maui.Localization;

public static class TitleStatusHelpers
{
    /// <summary>
    /// Worked example: Both, with a tuning product, name "Van" and xlrOnline true, gives "Van",
    /// then " - ", then " ", then the XlrOnlineText translation. TuningOnly yields only the tuning
    /// part, and any other module value yields an empty string.
    /// </summary>
    [Obsolete("This property is obsolete. Use IsTuningOnlineStatus and IsXlrOnlineStatus instead.")]
    public static string GetConnectionStatusMessage(RegisteredModules registeredModules, string carProfileName, IRegisteredProduct registeredTuningProduct = null, bool xlrOnline = false)
    {
        var returnValue = string.Empty;

        if (registeredModules == RegisteredModules.Both ||
            registeredModules == RegisteredModules.TuningOnly)
        {
            // The tuning part is the profile name when a tuning product is registered; otherwise
            // it is the TuningOfflineText translation.
            returnValue = registeredTuningProduct != null ? carProfileName ?? string.Empty : TranslateManager.TranslateKey("TuningOfflineText");
        }

        if (registeredModules == RegisteredModules.Both ||
            registeredModules == RegisteredModules.RxOnly || registeredModules == RegisteredModules.XlrOnly)
        {
            if (xlrOnline)
            {
                // Only RxOnly picks the Rx texts; Both and XlrOnly use the Xlr texts. The " - "
                // separator appears only for Both.
                returnValue += ((registeredModules == RegisteredModules.Both) ? " - " : "") + " " + ((registeredModules == RegisteredModules.RxOnly) ? TranslateManager.TranslateKey("RxOnlineText") : TranslateManager.TranslateKey("XlrOnlineText"));
            }
            else
            {
                returnValue += ((registeredModules == RegisteredModules.Both) ? " - " : "") + " " + ((registeredModules == RegisteredModules.RxOnly) ? TranslateManager.TranslateKey("RxOfflineText") : TranslateManager.TranslateKey("XlrOfflineText"));
            }

            // The appended part always holds at least a space. So this is true only when the
            // tuning part is empty and the translation came back null or blank, in which case the
            // profile name replaces the result.
            if (string.IsNullOrEmpty(returnValue) || string.IsNullOrWhiteSpace(returnValue))
            {
                returnValue = carProfileName ?? string.Empty;
            }
        }

        return returnValue;
    }

    public static bool IsTuningOnlineStatus(RegisteredModules registeredModules, IRegisteredProduct registeredTuningProduct = null)
    {
        return (registeredModules == RegisteredModules.Both ||
                registeredModules == RegisteredModules.TuningOnly) && registeredTuningProduct != null;
    }

    public static bool IsXlrRxOnlineStatus(RegisteredModules registeredModules, bool xlrRxOnline = false)
    {
        // Any module value other than Both, RxOnly or XlrOnly reports offline whatever xlrRxOnline
        // says.
        if (registeredModules == RegisteredModules.Both ||
            registeredModules == RegisteredModules.RxOnly || registeredModules == RegisteredModules.XlrOnly)
        {
            return xlrRxOnline;
        }

        return false;
    }
}

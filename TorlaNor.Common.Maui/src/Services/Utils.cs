/*
 * Permission helpers built on MAUI. CheckPermissions requests a permission that is not granted,
 * and if it stays denied it offers to open the app's settings page. ShowSettings opens that page
 * directly.
 */
using TorlaNor.Common.Maui.Localization;

using Microsoft.Maui.ApplicationModel;

namespace TorlaNor.Common.Maui.Services;

public static class Utils
{
    public static async Task<bool> CheckPermissions(Permissions.BasePermission permission)
    {
        try
        {
            var status = await permission.CheckStatusAsync();

            if (status != PermissionStatus.Granted)
            {
                await permission.RequestAsync();

                status = await permission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    // The name is the text after the first '+' in the permission's ToString. For
                    // example, "Permissions+Camera" yields "Camera". Without a '+', IndexOf
                    // returns -1 and the whole string is kept.
                    var permissionName = permission.ToString().Substring(permission.ToString().IndexOf('+') + 1);

                    var title = string.Format(TranslateManager.TranslateKey("TitlePermission"), permissionName);

                    var text = string.Format(TranslateManager.TranslateKey("ToUseRCApp"), permissionName);

                    var okButton = TranslateManager.TranslateKey("SettingsMenuItem");

                    var cancelButton = TranslateManager.TranslateKey("MaybeLater");

                    var answer = Application.Current?.MainPage?.DisplayAlert(title, text, okButton, cancelButton);
                    // Without a current main page no alert can be shown, so the method reports
                    // false.
                    if (answer is null) { return false; }
                    if (await answer) AppInfo.ShowSettingsUI();
                }

            }
            // This uses the status read after the request, so opening settings still returns false
            // here. Any exception also returns false.
            return status == PermissionStatus.Granted;
        }
        catch
        {
            return false;
        }
    }

    public static Task ShowSettings()
    {
        AppInfo.ShowSettingsUI();
        return Task.CompletedTask;
    }
}

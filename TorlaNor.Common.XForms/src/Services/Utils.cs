/*
 * Makes sure a runtime permission is granted, asking the user once if needed. If it is still
 * refused, the method shows an alert that can open the app settings, and it reports the final
 * status.
 */
using System;
using System.Threading.Tasks;
using TorlaNor.Common.XForms.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Services
{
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
						// The text after the first '+' of the permission's ToString is used as its
						// display name; for "Permissions+Camera" this gives "Camera", and with no
						// '+' IndexOf returns -1, so the whole string is kept.
						var permName = permission.ToString().Substring(permission.ToString().IndexOf('+') + 1);
						var title = string.Format(TranslateManager.TranslateKey("TitlePermission"), permName);
						var msg = string.Format(TranslateManager.TranslateKey("ToUseRCApp"), permName);
						var settings = TranslateManager.TranslateKey("SettingsMenuItem");
						var later = TranslateManager.TranslateKey("MaybeLater");

						// Without a current application or main page there is nothing to show the
						// alert on, so the method returns false.
						var permDeniedTask = Application.Current?.MainPage?.DisplayAlert(title, msg, settings, later);
						if (permDeniedTask == null)
							return false;

						var openSettings = await permDeniedTask;

						if (openSettings)
						{
							AppInfo.ShowSettingsUI();
						}
					}
				}

				// Opening the settings does not change the result; status was read before the
				// alert, so this is still false.
				return status == PermissionStatus.Granted;
			}
			catch
			{
				return false;
			}
		}
	}
}

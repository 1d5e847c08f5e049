/*
 * Exposes the current app version and build number reported by Xamarin.Essentials VersionTracking.
 */
using TorlaNor.Abstractions.System;
using TorlaNor.Common.XForms.Localization;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.SystemServices
{
    public class AppInfoService : IAppInfoService
    {
        string IAppInfoService.AppVersion => Xamarin.Essentials.VersionTracking.CurrentVersion;
        string IAppInfoService.AppBuild => Xamarin.Essentials.VersionTracking.CurrentBuild;
    }
}

/*
 * Reports the app's current version and build from MAUI VersionTracking, reachable only through
 * the interface because the implementations are explicit.
 */
using TorlaNor.Abstractions.System;
using Microsoft.Maui.ApplicationModel;

namespace TorlaNor.Common.Maui.SystemServices;

public class AppInfoService : IAppInfoService
{ 
    string IAppInfoService.AppVersion => VersionTracking.CurrentVersion;

    string IAppInfoService.AppBuild => VersionTracking.CurrentBuild;
}

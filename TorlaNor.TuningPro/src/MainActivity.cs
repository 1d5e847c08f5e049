/*
 * Declares the Android launcher activity that hosts the MAUI app and opens with a splash theme.
 */
using Android.App;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace TorlaNor.TuningPro;

/// <summary>
/// SingleTop reuses an instance that is already on top. The listed configuration changes, such as
/// rotation, density and UI mode, are handled without recreating the activity.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.UiMode | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.SmallestScreenSize | Android.Content.PM.ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}

/*
 * Reads Android's location switch through the LocationManager system service and opens the
 * location source settings screen so the user can change it.
 */
using Android.Content;
using Android.Locations;
using TorlaNor.Abstractions.Location;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// Android's system-wide location switch, which BLE scanning needs on older Android versions.
/// </summary>
public class LocationService : ILocationService
{
    public bool CheckLocationService()
    {
        var locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
        // A missing manager counts as off.
        return locationManager?.IsLocationEnabled ?? false;
    }

    public void NavigateToLocationServices()
    {
        var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
        // The activity is started from the application context, not an Activity, and Android only
        // allows that with NewTask set.
        intent.AddFlags(ActivityFlags.NewTask);
        Android.App.Application.Context.StartActivity(intent);
    }
}

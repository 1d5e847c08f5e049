/*
 * Wraps route strings in RouteInfo objects that turn back into text through ToString or an
 * implicit string conversion, so the static routes below can be passed wherever a string route is
 * taken. Deeper routes are built by interpolating earlier ones. For example, ScanBarCodeRoute
 * becomes "///EnterSerialPage/ScanBarCodePage". ModalRouteInfo adds no behaviour; only its type
 * sets it apart.
 */
namespace TorlaNor.Common.Constants;

public class ModalRouteInfo : RouteInfo
{
    public ModalRouteInfo(string route)
        : base(route)
        { }
}

public class RouteInfo
{
    private string _route;

    public RouteInfo(string route)
    {
        _route = route;
    }

    public override string ToString()
    {
        return _route;
    }

    /// <summary>
    /// Converting a null RouteInfo throws NullReferenceException, because ToString is called on it.
    /// </summary>
    public static implicit operator string(RouteInfo routeInfo)
    {
        return routeInfo.ToString();
    }
}

public static class NavigationRootRoutes
{
    public static RouteInfo RxDriveSettingsRoute = new ("///RxDriveSettingsPage");

    public static RouteInfo DriveSettingsRoute = new ("///DriveSettingsPage");

    public static RouteInfo CarProfilesRoute = new ("///CarProfilesPage");

    public static RouteInfo SupportRoute = new ("///SupportPage");

    public static RouteInfo CarProfilesSelection = new ("///CarProfilesSelectionPage");

    public static RouteInfo AddFirstProductRoute = new ("///AddFirstProductPage");

    public static RouteInfo EnterSerialNumberRoute = new ("///EnterSerialPage");

    /// <summary>
    /// Static initializers run in textual order, so this line must stay below
    /// EnterSerialNumberRoute. If it were moved above, the interpolation would see null and yield
    /// "/ScanBarCodePage".
    /// </summary>
    public static RouteInfo ScanBarCodeRoute = new ($"{EnterSerialNumberRoute}/ScanBarCodePage");

    public static RouteInfo ObdPresentationRoute = new ($"{EnterSerialNumberRoute}/{ObdPages.PresentationPage}");

    public static RouteInfo ObdStepTwoRoute = new ($"{ObdPresentationRoute}/{ObdPages.StepOnePage}/{ObdPages.StepTwoPage}");

    // Bare page names for INavigationService.NavigateToRootAsync, which adds the "///" itself.
    public const string DriveSettingsPageRoute = Pages.DriveSettingsPage;
    public const string RxDriveSettingsPageRoute = Pages.RxDriveSettingsPage;
    public const string CarProfilesPageRoute = Pages.CarProfilesPage;
    public const string CarProfilesSelectionPageRoute = Pages.CarProfilesSelectionPage;
    public const string AddFirstProductPageRoute = Pages.AddFirstProductPage;
    public const string SmartSettingsPageRoute = Pages.SmartSettingsPage;
    public const string EngineCodesPageRoute = Pages.EngineCodesPage;
}

/*
 * Holds one shared RouteInfo per full-page destination, each built from a page-name string when
 * the class is first used.
 */
namespace TorlaNor.Common.Constants;
public static class NavigationRoutes
{
    public static RouteInfo SmartCarProfileSettingsRoute = new RouteInfo("SmartCarProfileSettingsPage");
    public static RouteInfo RxCarProfileSettingsRoute = new RouteInfo("RxCarProfileSettingsPage");
    public static RouteInfo FineTuneRoute = new RouteInfo("FineTunePage");
    /// <summary>
    /// The field name and the page string differ here, as with the Obd step routes below, so search
    /// by the string value when tracing this route.
    /// </summary>
    public static RouteInfo ObdErrorDetectionRoute = new RouteInfo("ErrorDetectionPage");
    public static RouteInfo ObdSupportRoute = new RouteInfo("ObdSupportPage");
    public static RouteInfo ObdStepOneRoute = new RouteInfo("StepOnePage");
    public static RouteInfo ObdStepTwoRoute = new RouteInfo("StepTwoPage");
    public static RouteInfo ObdStepThreeRoute = new RouteInfo("StepThreePage");
    public static RouteInfo ObdFirstCheckDoneRoute = new RouteInfo("FirstCheckDonePage");
}

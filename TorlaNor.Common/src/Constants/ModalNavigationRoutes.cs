/*
 * Holds one shared ModalRouteInfo per modal screen, each built from a page-name string when the
 * class is first used. These strings match names in Pages, so a route and its page stay linked
 * only while both spellings agree; CarProfileNewProductRoute, for instance, carries the Popup name
 * rather than its own.
 */
namespace TorlaNor.Common.Constants;
public static class ModalNavigationRoutes
{
    public static ModalRouteInfo ThrottleCalibrationRoute = new ModalRouteInfo("ThrottleCalibrationPage");
    public static ModalRouteInfo MinSignalCalibrationRoute = new ModalRouteInfo("MinSignalCalibrationPage");
    public static ModalRouteInfo MaxSignalCalibrationRoute = new ModalRouteInfo("MaxSignalCalibrationPage");
    public static ModalRouteInfo MinSignalCalibratedRoute = new ModalRouteInfo("MinSignalCalibratedPage");
    public static ModalRouteInfo MaxSignalCalibratedRoute = new ModalRouteInfo("MaxSignalCalibratedPage");
    public static ModalRouteInfo SerialNumberInfoRoute = new ModalRouteInfo("SerialNumberInfoPage");
    public static ModalRouteInfo TroubleshootingInfoRoute = new ModalRouteInfo("TroubleshootingInfoPage");
    public static ModalRouteInfo CarProfileNewProductRoute = new ModalRouteInfo("CarProfilesNewProductPopup");
    public static ModalRouteInfo ConnectControllerToXlrRoute = new ModalRouteInfo("ConnectControllerToXlrPage");

}

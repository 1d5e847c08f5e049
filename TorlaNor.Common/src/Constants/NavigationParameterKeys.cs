/*
 * Defines the string keys under which values are put into navigation parameters and read back out,
 * so the page that sends a value and the page that receives it use one spelling. The keys are
 * static readonly fields rather than constants. That means they can't appear as switch case labels
 * or attribute arguments.
 */
namespace TorlaNor.Common.Constants
{
    public static class NavigationParameterKeys
    {
        public static readonly string ActiveModule = "active-module";
        public static readonly string ObdCheckFinished = "obd-check-finished";
        public static readonly string Title = "title";
        public static readonly string Content = "content";
        public static readonly string CurrentDriveMode = "current-drive-mode";
        public static readonly string Flashlight = "flashlight";
        public static readonly string NoOfErrorsDetected = "no-of-errors-detected";
        public static readonly string AddingProductToExistingCarProfile = "adding-product-to-existing-car-profile";
        public static readonly string IsStartup = "is-startup";
        public static readonly string ControllerSerialNumber = "controller-serial-number";
        public static readonly string ObdDongleSerialNumber = "obd-dongle-serial-number";
        public static readonly string GetControllerSerialNumber = "get-controller-serial-number";
        public static readonly string GetObdDongleSerialNumber = "get-obd-dongle-serial-number";
        public static readonly string Url = "url";
        public static readonly string SelectedCarProfileId = "selected-car-profile-id";
    }
}

/*
 * Names the popups of the OBD check flow as constants, so every place that refers to a popup uses
 * one spelling.
 */
namespace TorlaNor.Common.Constants
{
    public class ObdPopupPages
    {
        public const string ErrorInformationPopup = "ErrorInformationPopup";
        public const string WarningPopup = "WarningPopup";
        public const string CheckPopup = "CheckPopup";
        public const string ErrorCheckingPopup = "ErrorCheckingPopup";
        public const string InternetConnectionPopup = "InternetConnectionPopup";
    }
}

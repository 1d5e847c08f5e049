/*
 * Names the pages of the OBD check flow as constants. RouteInfo.cs joins several of these names
 * into route paths, so renaming one changes those routes.
 */
namespace TorlaNor.Common.Constants
{
    public class ObdPages
    {
        public const string PresentationPage = "PresentationPage";
        public const string StepOnePage = "StepOnePage";
        public const string StepTwoPage = "StepTwoPage";
        public const string StepThreePage = "StepThreePage";
        public const string ObdSupportPage = "ObdSupportPage";
        public const string ErrorDetectionPage = "ErrorDetectionPage";
        public const string FirstCheckDonePage = "FirstCheckDonePage";
    }
}

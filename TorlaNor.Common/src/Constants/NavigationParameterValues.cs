/*
 * Holds fixed string values sent under navigation parameter keys, such as on and off.
 */
namespace TorlaNor.Common.Constants
{
    public static class NavigationParameterValues
    {
        public static readonly string ActiveModuleXlr = "xlr";
        public static readonly string FlashLightOn = "on";
        public static readonly string FlashLightOff = "off";
    }
}

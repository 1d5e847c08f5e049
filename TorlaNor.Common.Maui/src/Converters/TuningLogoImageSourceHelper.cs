/*
 * Maps a tuning module type to its logo image file name, choosing the dark or light variant by
 * flag, with a light GTS logo as the shared fallback.
 */
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters
{
    public class TuningLogoImageSourceHelper
    {
        public static string TuningLogoImageSource(TuningModuleType tuningModuleType, bool isDarkVersion = false)
        {
            switch (tuningModuleType)
            {
                case TuningModuleType.RS:
                    return isDarkVersion ? "rs_dark.png" : "rs_light.png";
                case TuningModuleType.GTSBlack:
                    return isDarkVersion ? "gts_black_dark.png" : "gts_black_light.png";
                case TuningModuleType.GTS:
                    return isDarkVersion ? "gts_dark.png" : "gts_light.png";
                default:
                    // The fallback ignores isDarkVersion, so an unlisted type always gets the
                    // light logo, even when the dark variant is asked for.
                    return DefaultLogoImage;
            }
        }

        public static string DefaultLogoImage => "gts_light.png";
    }
}

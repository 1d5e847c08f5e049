/*
 * Reads and sets the current culture, and holds a localization assembly name as a string.
 */
using System.Globalization;

namespace TorlaNor.Abstractions.Localization
{
    public interface ILocalizationService
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
        string LocalizationAssembly { get; set; }
    }
}

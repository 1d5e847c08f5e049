using System.Globalization;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Localization;

namespace TorlaNor.Common.Maui.SystemServices;

/// <summary>
/// The culture is the current UI culture, English where none is set (invariant); SetLocale makes
/// it the culture of this and every new thread, so resource lookups without a culture follow it.
/// </summary>
public class LocalizationService : ILocalizationService
{
    private readonly ILogger _logger;

    public LocalizationService(string localizationAssembly, ILogger logger)
    {
        LocalizationAssembly = localizationAssembly;
        _logger = logger;
    }

    public string LocalizationAssembly { get; set; }

    public CultureInfo GetCurrentCultureInfo() =>
        CultureInfo.CurrentUICulture.Name == string.Empty ? new CultureInfo("en") : CultureInfo.CurrentUICulture;

    public void SetLocale(CultureInfo ci)
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = ci;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
        _logger?.LogInformation("Locale set to {Culture}", ci.Name);
    }
}

/*
 * Checks that the settings facade on a temporary storage folder reports defaults and then returns
 * what was saved for theme, temperature unit, warm-up timer toggles and ignored OBD codes. It also
 * checks that LocalizationService set to en-GB leads the TuningPro resources to English strings.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using Microsoft.Extensions.Logging.Abstractions;
using TorlaNor.Abstractions.Types;
using TorlaNor.Common.Maui.SystemServices;

namespace TorlaNor.Tests.Storage;

[Collection("LocalStorage")]
public class SettingsAndLocalizationTests
{
    [Fact]
    public async Task SettingsThePagesUseAreWrittenAndReadBack()
    {
        using var folder = new StorageFolder();
        var settings = folder.Settings();

        // An unsaved theme reads null, while the temperature unit below defaults to Celsius and
        // the ignored-code list to empty.
        Assert.Null(await settings.GetAppThemeSettingAsync());
        Assert.True(await settings.SaveAppThemeSettingAsync(true));
        Assert.True(await settings.GetAppThemeSettingAsync());

        Assert.Equal(TemperatureUnit.Celsius, await settings.GetTemperatureUnitSettingAsync());
        await settings.SaveTemperatureUnitSettingAsync(TemperatureUnit.Fahrenheit);
        Assert.Equal(TemperatureUnit.Fahrenheit, await settings.GetTemperatureUnitSettingAsync());
        // Saving Celsius again checks that the unit switches back, not only away from the default.
        await settings.SaveTemperatureUnitSettingAsync(TemperatureUnit.Celsius);
        Assert.Equal(TemperatureUnit.Celsius, await settings.GetTemperatureUnitSettingAsync());

        await settings.SaveSmartWarmupTimerEnabledSettingAsync(true);
        await settings.SaveEnableLimiterDuringSmartWarmupTimerSettingAsync(false);
        Assert.True(await settings.GetSmartWarmupTimerEnabledSettingAsync());
        Assert.False(await settings.GetEnableLimiterDuringSmartWarmupTimerSettingAsync());

        Assert.Empty(await settings.GetIgnoreObdCodeSettingAsync());
        await settings.SaveIgnoreObdCodeSettingAsync(new List<string> { "P0420", "P0171" });
        // The list reads back with its codes in the order they were saved.
        Assert.Equal(new[] { "P0420", "P0171" }, await settings.GetIgnoreObdCodeSettingAsync());
    }

    [Fact]
    public void LocalizedStringIsReadForTheLocaleSet()
    {
        var service = new LocalizationService("TorlaNor.Localization.TuningPro", NullLogger.Instance);
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        try
        {
            service.SetLocale(new CultureInfo("en-GB"));

            // Read as TranslateManager reads: "<assembly>.LocalizationResources.AppResources".
            var resources = new ResourceManager(service.LocalizationAssembly + ".LocalizationResources.AppResources", Assembly.Load(service.LocalizationAssembly));
            Assert.Equal("en-GB", service.GetCurrentCultureInfo().Name);
            Assert.Equal("Your car", resources.GetString("YourCar", service.GetCurrentCultureInfo()));
            // This reads through the generated resource class with no culture passed, unlike the
            // ResourceManager lookup above.
            Assert.Equal("OK", TorlaNor.Localization.TuningPro.LocalizationResources.AppResources.OkMessage);
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            // The cultures captured before are put back and the thread defaults cleared, so the
            // locale set here does not carry into later tests.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
        }
    }
}

/*
 * Static lookup of localized strings from a resx resource set. The static constructor resolves the
 * culture and resource assembly once. It takes them from the ILocalizationService in the main
 * page's service container when that is reachable, and otherwise uses English and a fixed assembly
 * name. TranslateKey then uses those values on every call, optionally trying a suffixed key before
 * the plain key.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Abstractions.Localization;
using Microsoft.Extensions.DependencyInjection;

namespace TorlaNor.Common.Maui.Localization;

using System.Resources;

[Obsolete]
public static class TranslateManager
{
    private static readonly Assembly _resxAssembly;
    private static readonly string _resourceId;
    private static readonly CultureInfo _ci;            
    private static readonly ILocalizationService _localizationService;

    static TranslateManager(){ 
        // This runs on first use of the class. If the main page or its handler does not exist yet,
        // the English defaults stay for the rest of the process, since the fields are readonly.
        _localizationService ??= Application.Current?.MainPage?.Handler?.MauiContext?.Services?.GetService<ILocalizationService>();
        if (_localizationService != null)
        {
            _ci = _localizationService.GetCurrentCultureInfo();
            var localizationAssembly = _localizationService.LocalizationAssembly;
            // A load failure here makes later uses of the class throw TypeInitializationException
            // at the call site, outside TranslateKey's try.
            _resxAssembly = Assembly.Load(new AssemblyName(localizationAssembly));
            _resourceId = localizationAssembly + ".LocalizationResources.AppResources";
        }
        else
        {
            _ci = new CultureInfo("en");
            var localizationAssembly = "TorlaNor.Localization.TuningPro";
            _resxAssembly = Assembly.Load(new AssemblyName(localizationAssembly));
            _resourceId = localizationAssembly + ".LocalizationResources.AppResources";
        }
    }
    
    public static string TranslateKey(string localizationKey, string subKey = null){
        try
        {
            var resourceManager =
                new ResourceManager(_resourceId, _resxAssembly);

            // A key missing from the resources yields null here, not the key.
            if (subKey == null) return resourceManager.GetString(localizationKey, _ci);

            // Example: key "Status" with subKey "Rx" looks up "Status_Rx", and falls back to
            // "Status" when that is missing or empty.
            var moreDetailledKey = localizationKey + "_" + subKey;

            try
            {
                var translation = resourceManager.GetString(moreDetailledKey, _ci);
                    
                return string.IsNullOrEmpty(translation) ? resourceManager.GetString(localizationKey, _ci) : translation;
            }
            catch
            {
                return resourceManager.GetString(localizationKey, _ci);
            }
        }
        catch
        {
            // Failures outside the inner fallback, such as the resource set not being found,
            // return the key itself, so the UI shows the key instead of a translation.
            return localizationKey;
        }
    }
}

/*
 * Translates resource keys in code, optionally trying a more specific key first. The static
 * constructor runs once, on first use, and fixes the culture, assembly and resource name for the
 * rest of the process, so a culture later returned by the localization service is not picked up
 * here.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using Prism.Ioc;
using Prism.Unity;
using TorlaNor.Abstractions.Localization;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Localization
{
    public static class TranslateManager
    {
        private static readonly Assembly _resxAssembly;
        private static readonly string _resourceId;
        private static readonly CultureInfo _ci;

        static TranslateManager()
        {
            if (Application.Current is PrismApplication prismApp)
            {
                var localizationService = prismApp.Container.Resolve<ILocalizationService>();
                _ci = localizationService.GetCurrentCultureInfo();
                var localizationAssembly = localizationService.LocalizationAssembly;
				_resxAssembly = Assembly.Load(new AssemblyName(localizationAssembly));
				_resourceId = localizationAssembly + ".LocalizationResources.AppResources";
			}
            else
            {
                _ci = new CultureInfo("en");
                var localizationAssembly = "TorlaNor.Localization";
                _resxAssembly = Assembly.Load(new AssemblyName(localizationAssembly));
                _resourceId = localizationAssembly + ".LocalizationResources.AppResources";
            }
        }

        public static string TranslateKey(string localizationKey, string subKey = null)
        {
            try
            {
                ResourceManager resmgr = new ResourceManager(_resourceId, _resxAssembly);

                if (subKey == null)
                {
                    // ResourceManager.GetString returns null for an absent key, so in this path a
                    // missing key yields null rather than the key.
                    return resmgr.GetString(localizationKey, _ci);
                }

                // For example, key "Mode" with sub key "Sport" looks up "Mode_Sport" and falls
                // back to "Mode" when that entry is null or empty.
                var combinedOptionKey = localizationKey + "_" + subKey;

                try
                {
                    var translation = resmgr.GetString(combinedOptionKey, _ci);

                    return string.IsNullOrEmpty(translation) ? resmgr.GetString(localizationKey, _ci) : translation;
                }
                catch 
                {
                    return resmgr.GetString(localizationKey, _ci);
                }
            }
            catch
            {
                // Reached when the resource set cannot be loaded, for example a missing resource
                // name; the caller then gets the raw key back.
                return localizationKey;
            }
        }
    }
}

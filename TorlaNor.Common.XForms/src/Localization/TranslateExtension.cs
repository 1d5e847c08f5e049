/*
 * Serves as a XAML markup extension that looks up Text in the .resx resources of a localization
 * assembly, using the culture from the app's ILocalizationService. The constructor picks the
 * culture and the assembly, the LocalizationAssembly setter derives the resource base name, and
 * ProvideValue does the lookup.
 */
using Prism.Ioc;
using Prism.Unity;
using TorlaNor.Abstractions.Localization;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Common.XForms.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly CultureInfo _ci;
        private string _resourceId;

        private string _localizationAssembly;

        public TranslateExtension()
        {
            // The service can be resolved only when the running app is a Prism application;
            // otherwise English and the default assembly name are used.
            if (Application.Current is PrismApplication prismApp)
            {
                var localizationService = prismApp.Container.Resolve<ILocalizationService>();
                _ci = localizationService.GetCurrentCultureInfo();
                LocalizationAssembly = localizationService.LocalizationAssembly;
            }
            else
            {
                _ci = new CultureInfo("en");
                LocalizationAssembly = "TorlaNor.Localization";
            }
        }

        public string LocalizationAssembly
        {
            get { return _localizationAssembly; }
            // Setting the assembly, including from XAML, also rebuilds _resourceId, so the two
            // always match.
            set 
            {
                _localizationAssembly = value;
                _resourceId = _localizationAssembly + ".LocalizationResources.AppResources";
            }
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
				return String.Empty;
            }

			// A new ResourceManager is created, and the assembly is loaded, on every ProvideValue
			// call.
			ResourceManager resmgr = new ResourceManager(_resourceId, Assembly.Load(new AssemblyName(LocalizationAssembly)));
			var translation = resmgr.GetString(Text, _ci);

            // A missing key shows the key itself in the UI rather than an empty string.
            if (translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}

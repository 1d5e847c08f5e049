using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Abstractions.Localization;
using Microsoft.Extensions.DependencyInjection;
using IServiceProvider = System.IServiceProvider;

namespace TorlaNor.Common.Maui.Localization;

[ContentProperty("Text")]
[Obsolete]
public class TranslateExtension : IMarkupExtension
{
    private readonly CultureInfo _ci;
    private string _resourceId;
    private string _localizationAssembly;

    public TranslateExtension()
    {
        var _localizationService = Application.Current.MainPage?.Handler?.MauiContext?.Services?.GetService<ILocalizationService>();
        if (_localizationService != null)
        {
            _ci = _localizationService.GetCurrentCultureInfo();
            LocalizationAssembly = _localizationService.LocalizationAssembly;
        }
        else
        {
            _ci = new CultureInfo("en");
            LocalizationAssembly = "TorlaNor.Localization.TuningPro";
        }
    }
    
    public string LocalizationAssembly
    {
        get => _localizationAssembly;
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
            return "";

        var resxAssembly = Assembly.Load(new AssemblyName(LocalizationAssembly));
        ResourceManager resourceManager = new ResourceManager(_resourceId, resxAssembly);

        var translation = resourceManager.GetString(Text, _ci);

        if (translation == null){
#if DEBUG
            translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
#else
            translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
#endif
        }

        return translation;
    }
}

using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;

using TorlaNor.Common.Maui;
using TorlaNor.Common.Types;
using TorlaNor.Common.Utils;
using TorlaNor.Data.Abstractions.Models;
using TorlaNor.Data.Abstractions.Services;
using TorlaNor.Localization;
using TorlaNor.Models.Types;
using TorlaNor.ViewModels.TuningPro.Controls;

namespace TorlaNor.Views.TuningPro.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmartSettingsView : ContentView
{
    /// <summary>
    /// Category of settings this panel shows, set by the hosting page.
    /// </summary>
    public SettingsType SettingsType { get; set; }

    /// <summary>
    /// Registered under the name SettingsType with this view as owner, so XAML refers to it by that
    /// name.
    /// </summary>
    public static readonly BindableProperty SettingsTypeProperty = BindableProperty.Create(nameof(SettingsType), typeof(SettingsType), typeof(SmartSettingsView));
}

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels.TuningPro;
using Microsoft.Maui.Graphics;
using TorlaNor.Common.Types;
using Microsoft.Maui;
using System;

namespace TorlaNor.Views.TuningPro.Controls;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmartSettingsView : ContentView
{
    public SmartSettingsView()
    {
        try
        {
            InitializeComponent();
        }
        catch(System.Exception ex) 
        {
            Console.WriteLine(ex);
            // Rethrows after logging so a failed XAML load still fails construction instead of
            // leaving an empty view.
            throw;
        }
    }

    /// <summary>
    /// Category of settings this panel shows, set by the hosting page.
    /// Registered under the name SettingsType with this view as owner, so XAML refers to it by that
    /// name.
    /// Bindable so the panel's settings kind can be bound from a parent; when nothing sets it, the
    /// default is SettingsType.Custom.
    /// </summary>
    public static readonly BindableProperty SettingsTypeProperty =
        BindableProperty.Create(nameof(SettingsType), typeof(SettingsType), typeof(SmartSettingsView), SettingsType.Custom);

    public SettingsType SettingsType
    {
        get { return (SettingsType)GetValue(SettingsTypeProperty); }
        set { SetValue(SettingsTypeProperty, value); }
    }
}

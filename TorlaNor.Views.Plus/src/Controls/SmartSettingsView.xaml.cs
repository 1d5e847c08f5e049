/*
 * A MAUI overlay view that loads its compiled XAML on construction and exposes a bindable
 * SettingsType that defaults to Power.
 */
using System;
using TorlaNor.Common.Types;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmartSettingsView : BaseOverlayView
    {
        /// <summary>
        /// Until a value is set or bound, reads return Power.
        /// </summary>
        public static readonly BindableProperty SettingsTypeProperty = BindableProperty.Create(nameof(SettingsType),
            typeof(SettingsType), typeof(SmartSettingsView),SettingsType.Power);

        public SmartSettingsView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                // The error is printed, then rethrown, so a XAML load failure still fails
                // construction.
                Console.WriteLine(e);
                throw;
            }
        }

        public SettingsType SettingsType
        {
            // Reads go through the bindable store, so bound or styled values are returned.
            get => (SettingsType)GetValue(SettingsTypeProperty);
            set => SetValue(SettingsTypeProperty, value);
        }
    }
}

/*
 * Defines a page whose layout comes from compiled XAML and which derives from BaseContentPage.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BaseContentPage
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined controls; the constructor does no other
        /// setup.
        /// </summary>
        public SettingsPage() => InitializeComponent();
    }
}

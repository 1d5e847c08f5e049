/*
 * Popup page from the Mopups library, with content defined entirely in its XAML, which is compiled
 * at build time.
 */
using TorlaNor.Common.Maui.Gui;
using Mopups.Pages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.SmartLearning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxSignalCalibratedPage : PopupPage
    {
        public MaxSignalCalibratedPage()
        {
            // Builds the controls declared in the XAML; without this call the popup would show no
            // content.
            InitializeComponent();
        }
    }
}

/*
 * Popup page with no logic of its own; its content comes from the paired XAML, compiled at build
 * time.
 */
using Mopups.Pages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TroubleshootingInfoPage : PopupPage
    {
        public TroubleshootingInfoPage()
        {
            // Builds the controls declared in the XAML; they are not created until this runs.
            InitializeComponent();
        }
    }
}

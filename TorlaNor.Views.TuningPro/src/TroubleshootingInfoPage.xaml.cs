/*
 * Popup page whose compiled XAML layout binds to the view model passed to its constructor.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TroubleshootingInfoPage : SimpleBasePopupPage
    {
        public TroubleshootingInfoPage(TroubleshootingInfoPageViewModel troubleshootingInfoPageViewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML-created elements inherit this view model
            // as their binding source.
            BindingContext = troubleshootingInfoPageViewModel;
        }
    }
}

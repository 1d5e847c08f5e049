/*
 * Settings page built from compiled XAML and styled through the injected style manager.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDriveSettingsPage : BaseContentPage
    {
        public RxDriveSettingsPage(IStyleManager styleManager)
        {
            // The style is applied before InitializeComponent creates the XAML-defined controls.
            styleManager.ApplyStyle("rxstyle");
            InitializeComponent();
        }
    }
}

/*
 * Sets up the drive settings page: it applies the "rxstyle" style through the injected style
 * manager, loads the compiled XAML, then binds the page to the injected drive settings view model.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDriveSettingsPage
    {
        public RxDriveSettingsPage(IStyleManager styleManager, DriveSettingsPageViewModel driveSettingsPageViewModel)
        {
            styleManager.ApplyStyle("rxstyle");
            InitializeComponent();
            // Shares DriveSettingsPageViewModel with DriveSettingsPage, as the old module did.
            BindingContext = driveSettingsPageViewModel;
        }
    }
}

/*
 * Popup page with build-time compiled XAML, whose constructor hands its injected view model to the
 * popup base class before building the controls.
 */
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using TorlaNor.Abstractions.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstallationReadyPage : CustomPopupPage
    {
        /// <summary>
        /// The as cast passes null to the base constructor if the view model does not also
        /// implement ICustomPopupDialogViewModel.
        /// </summary>
        public InstallationReadyPage(IInstallationReadyPageViewModel installationReadyPageViewModel)
            : base(installationReadyPageViewModel as ICustomPopupDialogViewModel)
        {
            InitializeComponent();
        }
    }
}

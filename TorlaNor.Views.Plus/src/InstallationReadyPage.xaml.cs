/*
 * Popup page that loads its compiled XAML layout and hands its view model to the shared popup base
 * class.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.ViewModels;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstallationReadyPage : CustomPopupPage
    {
        /// <summary>
        /// The `as` cast gives the base class null if the view model does not implement
        /// ICustomPopupDialogViewModel.
        /// </summary>
        public InstallationReadyPage(IInstallationReadyPageViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel as ICustomPopupDialogViewModel)
        {
            InitializeComponent();
        }
    }
}

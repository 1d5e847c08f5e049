/*
 * Popup page whose compiled XAML layout is built after its dialog view model is handed to the
 * CustomPopupPage base.
 */
namespace TorlaNor.Views.Plus.Obd
{
    using Common.Maui.Gui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningPopup : CustomPopupPage
    {
        public WarningPopup(Abstractions.Gui.ICustomPopupDialogViewModel customPopupDialogViewModel)
                                                                        : base(customPopupDialogViewModel)
        {
            // Runs after the base constructor, so the view model is already passed on when the
            // markup controls are created.
            InitializeComponent();
        }
    }
}

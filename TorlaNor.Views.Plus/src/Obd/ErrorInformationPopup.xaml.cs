/*
 * Code-behind for a popup page that passes its dialog view model to the CustomPopupPage base and
 * loads its compiled XAML layout.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorInformationPopup : CustomPopupPage
    {
        public ErrorInformationPopup(
            ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
        {
            // Builds the controls declared in the page's XAML, which runs after the base
            // constructor has received the view model.
            InitializeComponent();
        }
    }
}

/*
 * A popup page whose layout comes from compiled XAML, handing its dialog view model straight to
 * the base popup page.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternetConnectionPopup : CustomPopupPage
    {
        public InternetConnectionPopup(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
        {
            // Loads the XAML-defined controls; without this call none of the popup's markup is
            // applied.
            InitializeComponent();
        }
    }
}

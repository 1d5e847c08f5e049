/*
 * Popup whose compiled XAML is bound to a dialog view model passed to its constructor.
 */
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels.TuningPro;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesNewProductPopup : SimpleBasePopupPage
    {
        public CarProfilesNewProductPopup(CarProfilesNewProductPopupDialogViewModel carProfilesNewProductPopupDialogViewModel)
        {
            InitializeComponent();
            // Child elements inherit this context, so the XAML bindings resolve against the view
            // model passed in.
            BindingContext = carProfilesNewProductPopupDialogViewModel;
        }
    }
}

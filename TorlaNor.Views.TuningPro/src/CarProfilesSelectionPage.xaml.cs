/*
 * Builds the page from its compiled XAML and binds it to the view model passed to the constructor.
 */
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesSelectionPage
    {
        public CarProfilesSelectionPage(CarProfilesSelectionPageViewModel carProfilesSelectionPageViewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the bindings that XAML created resolve against
            // this view model unless they name their own source.
            BindingContext = carProfilesSelectionPageViewModel;
        }
    }
}

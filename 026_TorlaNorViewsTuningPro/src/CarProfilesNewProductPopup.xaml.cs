using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesNewProductPopup : PopupPage
    {
        public CarProfilesNewProductPopup()
        {
            // Loads the compiled XAML; its bindings resolve only once a BindingContext is set.
            InitializeComponent();
        }
    }
}

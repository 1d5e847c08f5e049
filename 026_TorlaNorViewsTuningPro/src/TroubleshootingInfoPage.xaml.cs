using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TroubleshootingInfoPage : PopupPage
    {
        public TroubleshootingInfoPage()
        {
            // Builds the XAML layout; both buttons bind to commands on BindingContext.
            InitializeComponent();
        }
    }
}

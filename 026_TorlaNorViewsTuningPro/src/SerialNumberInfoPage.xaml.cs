using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialNumberInfoPage : PopupPage
    {
        public SerialNumberInfoPage()
        {
            // Builds the XAML layout; its GoBackCommand and CanHaveXlr bindings need an external
            // BindingContext.
            InitializeComponent();
        }
    }
}

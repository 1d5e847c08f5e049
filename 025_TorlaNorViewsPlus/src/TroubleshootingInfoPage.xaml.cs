using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TroubleshootingInfoPage : PopupPage
    {
        /// <summary>
        /// Sets no BindingContext, so the caller must supply GoBackCommand and SupportCommand.
        /// </summary>
        public TroubleshootingInfoPage()
        {
            InitializeComponent();
        }
    }
}

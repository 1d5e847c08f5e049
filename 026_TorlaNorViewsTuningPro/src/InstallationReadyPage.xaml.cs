using TorlaNor.Common.XForms.Gui;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstallationReadyPage : PopupPage
    {
        public InstallationReadyPage()
        {
            // Builds the XAML layout; only the portrait template is ever displayed.
            InitializeComponent();
        }
    }
}

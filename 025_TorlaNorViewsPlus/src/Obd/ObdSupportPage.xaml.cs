using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObdSupportPage : BaseContentPage
    {
        public ObdSupportPage()
        {
            // Builds the page from XAML, including content from the ContentTemplate resource.
            InitializeComponent();
        }
    }
}

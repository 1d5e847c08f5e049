using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PresentationPage : ObdAnimationPage
    {
        public PresentationPage()
        {
            // Loads the XAML, where the ContentTemplate resource becomes the page's only content.
            InitializeComponent();
        }
    }
}

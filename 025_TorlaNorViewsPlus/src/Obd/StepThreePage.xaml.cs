using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepThreePage : ObdAnimationPage
    {
        public StepThreePage()
        {
            // Loads the compiled XAML, which places the ContentTemplate grid as page content.
            InitializeComponent();
        }
    }
}

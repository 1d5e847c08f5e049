using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepOnePage : ObdAnimationPage
    {
        public StepOnePage()
        {
            // Loads the compiled XAML; the ContentView shows the ContentTemplate grid.
            InitializeComponent();
        }
    }
}

/*
 * A MAUI page that only loads its compiled XAML on top of ObdAnimationPage.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepThreePage : ObdAnimationPage
    {
        public StepThreePage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}

/*
 * A MAUI page built from compiled XAML, adding nothing beyond its ObdAnimationPage base.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepOnePage : ObdAnimationPage
    {
        public StepOnePage()
        {
            // Creates the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}

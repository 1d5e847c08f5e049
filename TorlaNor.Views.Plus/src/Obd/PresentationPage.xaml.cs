/*
 * MAUI page, derived from ObdAnimationPage, whose only code builds its compiled XAML layout.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PresentationPage : ObdAnimationPage
    {
        public PresentationPage()
        {
            // Generated from the page's XAML; creates the page's elements.
            InitializeComponent();
        }
    }
}

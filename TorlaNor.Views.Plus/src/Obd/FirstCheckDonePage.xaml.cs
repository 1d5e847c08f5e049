/*
 * Code-behind for a MAUI page that derives from ObdAnimationPage and uses compiled XAML.
 */
using Microsoft.Maui.Controls.Xaml;
namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstCheckDonePage : ObdAnimationPage
    {
        public FirstCheckDonePage()
        {
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;

namespace TorlaNor.Views.TuningPro
{
    public partial class MasterPage : FlyoutPage
    {
        public MasterPage()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, which creates the Flyout page this sets.
            this.Flyout.IconImageSource = "icon.png";
            // Hides the bar when hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

/*
 * Builds a flyout page that binds to the injected view model, gives the flyout an icon and hides
 * the navigation bar.
 */
using Microsoft.Maui.Controls;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    public partial class MasterPage : FlyoutPage
    {
        public MasterPage(MasterPageViewModel masterPageViewModel)
        {
            this.InitializeComponent();
            this.BindingContext = masterPageViewModel;
            this.Flyout.IconImageSource = "icon.png";
            // This setting takes effect only when the page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

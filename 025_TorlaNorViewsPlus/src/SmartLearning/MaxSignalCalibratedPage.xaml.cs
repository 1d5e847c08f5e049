using TorlaNor.Common.XForms.Gui;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.SmartLearning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxSignalCalibratedPage : PopupPage
    {
        public MaxSignalCalibratedPage()
        {
            // Builds the XAML layout, where tapping the background is set not to close the popup.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestNavigationPage : BaseContentPage
    {
        public TestNavigationPage(IStyleManager styleManager)
        {
            // Runs before InitializeComponent, since StaticResource lookups resolve once, while
            // the XAML loads.
            styleManager.ApplyStyle("default");

            InitializeComponent();
        }
    }
}

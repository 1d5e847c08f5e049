using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFirstProductPage : BaseContentPage
    {
        public AddFirstProductPage()
        {
            // Loads the XAML, which starts the page showing the portrait template.
            InitializeComponent();
        }
    }
}

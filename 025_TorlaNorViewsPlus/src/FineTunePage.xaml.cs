using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineTunePage : BaseContentPage
    {
        public FineTunePage()
        {
            // Builds the compiled XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

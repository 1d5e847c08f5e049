using Xamarin.Forms.Xaml;

using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels.TuningPro.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineTunePage : BaseContentPage
    {
        public FineTunePage()
        {
            InitializeComponent();

            // Each page instance gets its own view model, built from the base page's dependencies.
            BindingContext = new FineTuneViewModel(ViewModelDependencies);
        }
    }
}

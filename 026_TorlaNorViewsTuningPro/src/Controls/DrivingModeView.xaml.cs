using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeView : TorlaNor.Common.XForms.Gui.BaseOverlayView
    {
        public DrivingModeView()
        {
            // Builds the XAML layout; every binding here resolves against BindingContext.
            InitializeComponent();
        }
    }
}

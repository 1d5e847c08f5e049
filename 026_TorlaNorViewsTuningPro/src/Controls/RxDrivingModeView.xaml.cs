using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeView : global::TorlaNor.Common.XForms.Gui.BaseOverlayView
    {
        public RxDrivingModeView()
        {
            // Builds the compiled XAML tree; all screen behaviour comes from its bindings and
            // triggers.
            this.InitializeComponent();
        }
    }
}

using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayView : TorlaNor.Common.XForms.Gui.BaseOverlayView
    {
        public RxDeactivatedOverlayView()
        {
            InitializeComponent();
        }
    }
}

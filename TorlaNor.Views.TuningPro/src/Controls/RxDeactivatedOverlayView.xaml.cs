using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayView : TorlaNor.Common.Maui.Gui.BaseOverlayView
    {
        public RxDeactivatedOverlayView()
        {
            InitializeComponent();
        }
    }
}

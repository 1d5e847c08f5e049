/*
 * Code-behind for an overlay view whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeView : global::TorlaNor.Common.Maui.Gui.BaseOverlayView
    {
        public RxDrivingModeView()
        {
            // Builds the controls declared in the XAML; without it the view shows nothing.
            this.InitializeComponent();
        }
    }
}

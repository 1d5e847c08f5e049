/*
 * Code-behind for a MAUI overlay view whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeView : TorlaNor.Common.Maui.Gui.BaseOverlayView
    {
        public DrivingModeView()
        {
            // Builds the controls from the paired XAML, which must happen before its elements are
            // used.
            InitializeComponent();
        }
    }
}

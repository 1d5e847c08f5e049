/*
 * Code-behind for a MAUI view whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerBaseOverlayView
    {
        public WarmupTimerBaseOverlayView()
        {
            // Builds the XAML-declared elements, which must exist before any use.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a landscape overlay deriving from BaseOverlayView, whose whole layout comes from
 * the compiled XAML loaded at construction.
 */
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels.TuningPro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayLandscapeView : BaseOverlayView
    {
        public WarmupTimerOverlayLandscapeView()
        {
            // Builds the XAML element tree; any named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

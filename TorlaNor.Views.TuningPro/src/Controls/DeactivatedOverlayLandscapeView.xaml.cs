/*
 * Code-behind for a landscape overlay view whose layout is defined in XAML that is compiled at
 * build time.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayLandscapeView : BaseOverlayView
    {
        public DeactivatedOverlayLandscapeView()
        {
            // Builds the XAML-declared elements, so they are unavailable until this call returns.
            InitializeComponent();
        }
    }
}

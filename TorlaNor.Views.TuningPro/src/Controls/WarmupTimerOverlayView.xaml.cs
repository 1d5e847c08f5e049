/*
 * Overlay view derived from BaseOverlayView whose constructor just builds its layout from the
 * paired XAML.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayView : BaseOverlayView
    {
        public WarmupTimerOverlayView()
        {
            // Creates the XAML-declared child elements, compiled at build time.
            InitializeComponent();
        }
    }
}

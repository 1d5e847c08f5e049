/*
 * Landscape overlay view whose layout is declared in XAML, compiled at build time, and built by
 * its constructor.
 */
using TorlaNor.Common.Maui.Gui;
using Xamarin.Essentials;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayLandscapeView : BaseOverlayView
    {
        public WarmupTimerOverlayLandscapeView()
        {
            // Builds the XAML-declared elements; named elements stay unset until this call.
            InitializeComponent();
        }
    }
}

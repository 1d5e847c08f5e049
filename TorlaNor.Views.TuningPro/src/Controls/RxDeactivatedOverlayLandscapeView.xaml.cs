/*
 * Code-behind for a compiled-XAML view derived from BaseOverlayView, whose visible content comes
 * entirely from markup.
 */
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Localization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayLandscapeView : BaseOverlayView
    {
        public RxDeactivatedOverlayLandscapeView()
        {
            // Builds the element tree declared in XAML; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}

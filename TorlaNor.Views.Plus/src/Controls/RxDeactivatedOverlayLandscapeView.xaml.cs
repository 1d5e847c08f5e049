/*
 * Code-behind for a XAML-compiled overlay view that only builds its markup.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayLandscapeView : BaseOverlayView
    {
        public RxDeactivatedOverlayLandscapeView()
        {
            // Builds the compiled XAML tree; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}

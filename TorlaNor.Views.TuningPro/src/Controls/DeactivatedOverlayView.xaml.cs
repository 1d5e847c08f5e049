/*
 * Code-behind for an overlay view derived from BaseOverlayView, whose XAML layout is compiled at
 * build time.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayView : BaseOverlayView
    {
        public DeactivatedOverlayView()
        {
            // Builds the elements declared in the XAML; without this call the view shows none of
            // its markup.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML-compiled overlay view derived from BaseOverlayView; only its constructor
 * is defined here.
 */
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeLandscapeView : BaseOverlayView
    {
        public RxDrivingModeLandscapeView()
        {
            // Builds the XAML-defined elements; named children are unusable before this call.
            InitializeComponent();
        }
    }
}

/*
 * Declares a landscape overlay view whose layout is compiled from XAML and built in the
 * constructor.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeLandscapeView : BaseOverlayView
    {
        public RxDrivingModeLandscapeView()
        {
            // Builds the markup's elements, so named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeLandscapeView : BaseOverlayView
    {
        public DrivingModeLandscapeView()
        {
            // Builds the compiled markup layout; named elements stay null until it runs.
            InitializeComponent();
        }
    }
}

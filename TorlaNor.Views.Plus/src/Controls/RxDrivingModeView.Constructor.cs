using TorlaNor.Abstractions;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeView : BaseOverlayView
    {
        public RxDrivingModeView()
        {
            // Builds the compiled XAML tree; every layout, trigger and binding of this overlay
            // lives there.
            InitializeComponent();
        }
    }
}

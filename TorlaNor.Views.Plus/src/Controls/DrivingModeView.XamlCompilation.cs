using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeView : BaseOverlayView {

    }
}

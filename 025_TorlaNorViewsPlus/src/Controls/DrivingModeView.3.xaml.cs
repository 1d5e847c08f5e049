using TorlaNor.Common.XForms.Gui;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeView : BaseOverlayView {

    }
}

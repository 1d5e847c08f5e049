using TorlaNor.Abstractions;
using TorlaNor.Common.XForms.Converters;
using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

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

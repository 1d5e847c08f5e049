using TorlaNor.Common.XForms.Gui;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayLandscapeView : BaseOverlayView
    {
        public WarmupTimerOverlayLandscapeView()
        {
            // Builds the XAML tree; its inner grid pads itself by this overlay's SafePadding.
            InitializeComponent();
        }
    }
}

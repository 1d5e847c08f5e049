using TorlaNor.Common.XForms.Controls;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels.TuningPro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayLandscapeView : BaseOverlayView
    {
        public WarmupTimerOverlayLandscapeView()
        {
            // Builds the XAML layout, whose inner padding binds to this view's SafePadding.
            InitializeComponent();
        }
    }
}

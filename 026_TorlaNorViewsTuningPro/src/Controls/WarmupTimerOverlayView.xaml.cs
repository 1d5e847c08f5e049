using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayView : BaseOverlayView
    {
        public WarmupTimerOverlayView()
        {
            // Builds the compiled XAML layout, whose padding binds to the base SafePadding.
            InitializeComponent();
        }
    }
}

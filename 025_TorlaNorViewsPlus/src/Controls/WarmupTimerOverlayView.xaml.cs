using TorlaNor.Common.XForms.Gui;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerOverlayView : BaseOverlayView
    {
        public WarmupTimerOverlayView()
        {
            // Builds the XAML tree, whose inner padding binds to this view's SafePadding.
            InitializeComponent();
        }
    }
}

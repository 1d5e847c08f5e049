using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayLandscapeView : BaseOverlayView
    {
        public RxDeactivatedOverlayLandscapeView()
        {
            // Builds the XAML layout; its command bindings resolve once BindingContext is set.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayLandscapeView : BaseOverlayView
    {
        public DeactivatedOverlayLandscapeView()
        {
            // Builds the compiled XAML layout; without this call the overlay renders empty.
            InitializeComponent();
        }
    }
}

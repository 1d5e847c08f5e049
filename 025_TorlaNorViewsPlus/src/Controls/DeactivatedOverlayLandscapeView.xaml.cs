using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayLandscapeView
    {
        public DeactivatedOverlayLandscapeView()
        {
            // Builds the compiled XAML layout; the base class comes from its root element.
            InitializeComponent();
        }
    }
}

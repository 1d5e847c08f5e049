using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayView : BaseOverlayView
    {
        public DeactivatedOverlayView()
        {
            // Loads the XAML; the menu and power commands bind to the inherited BindingContext.
            InitializeComponent();
        }
    }
}

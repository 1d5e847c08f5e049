using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayView : BaseOverlayView
    {
        public DeactivatedOverlayView()
        {
            // Loads the compiled XAML; its bindings use whatever BindingContext this view
            // receives.
            InitializeComponent();
        }
    }
}

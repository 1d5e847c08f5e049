using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeLandscapeView : BaseOverlayView
    {
        public DrivingModeLandscapeView()
        {
            // Builds the compiled markup layout; named elements stay null until it runs.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.XForms.Converters;
using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeLandscapeView : BaseOverlayView
    {
        public RxDrivingModeLandscapeView()
        {
            // Builds the compiled XAML layout; named elements stay null until then.
            InitializeComponent();
        }
    }
}

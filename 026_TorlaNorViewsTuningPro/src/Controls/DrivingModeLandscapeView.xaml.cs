using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeLandscapeView : BaseOverlayView
    {
        /// <summary>
        /// Code-behind for the landscape driving-mode overlay; layout and bindings live in its
        /// XAML.
        /// </summary>
        public DrivingModeLandscapeView()
        {
            // Must run first so XAML-declared elements exist before any use.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.XForms.Gui;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeLandscapeView : BaseOverlayView
    {
        /// <summary>
        /// Named XAML elements remain null until InitializeComponent builds the layout.
        /// </summary>
        public DrivingModeLandscapeView() => this.InitializeComponent();
    }
}

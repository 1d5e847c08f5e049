using TorlaNor.Abstractions;
using TorlaNor.Common.XForms.Gui;
using TorlaNor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeView : BaseOverlayView
    {
        public RxDrivingModeView()
        {
            // Must run first; named XAML elements stay null until it returns.
            InitializeComponent();
        }
    }
}

using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class RxDrivingModeView : BaseOverlayView
        {
        }
}

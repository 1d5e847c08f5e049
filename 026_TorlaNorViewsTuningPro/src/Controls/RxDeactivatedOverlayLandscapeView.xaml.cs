using TorlaNor.Common.XForms.Gui;
using TorlaNor.Common.XForms.Controls;
using TorlaNor.Common.XForms.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDeactivatedOverlayLandscapeView : BaseOverlayView
    {
        /// <summary>
        /// Layout, bindings and theme colours live in the XAML; the binding context must supply
        /// OpenMenuCommand and SwitchOnCommand.
        /// </summary>
        public RxDeactivatedOverlayLandscapeView()
        {
            InitializeComponent();
        }
    }
}

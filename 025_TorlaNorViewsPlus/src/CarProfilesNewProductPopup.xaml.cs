using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Internals;

namespace TorlaNor.Views.Plus {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CarProfilesNewProductPopup : PopupPage {
        /// <summary>
        /// Behaviour lives in the XAML bindings to CarProfilesNewProductPopupDialogViewModel;
        /// background taps never close it.
        /// </summary>
        public CarProfilesNewProductPopup() {
            InitializeComponent();
        }
    }
}

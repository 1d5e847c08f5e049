#pragma warning disable CS1591

namespace TorlaNor.Views.Plus.SmartLearning {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MinSignalCalibratedPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public MinSignalCalibratedPage() {
            this.InitializeComponent();
        }
    }
}
#pragma warning restore CS1591

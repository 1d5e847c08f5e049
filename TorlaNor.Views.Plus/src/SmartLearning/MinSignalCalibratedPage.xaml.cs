#pragma warning disable CS1591

namespace TorlaNor.Views.Plus.SmartLearning {
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class MinSignalCalibratedPage : global::Mopups.Pages.PopupPage {
        
        /// <summary>
        /// Sets no BindingContext, so any bindings in the XAML resolve only after the caller
        /// assigns one.
        /// </summary>
        public MinSignalCalibratedPage() {
            this.InitializeComponent();
        }
    }
}
#pragma warning restore CS1591

namespace TorlaNor.Views.Plus.SmartLearning
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxSignalCalibrationPage : global::Rg.Plugins.Popup.Pages.PopupPage
    {
        public MaxSignalCalibrationPage()
        {
            // Builds the XAML popup; its button needs a BindingContext exposing
            // CalibrateMaximumCommand.
            InitializeComponent();
        }
    }
}

using Microsoft.Maui.Controls.Xaml;

using Mopups.Pages;

namespace TorlaNor.Views.Plus.SmartLearning
{
    /// <summary>
    /// The popup that ends the throttle calibration when the car has a controller: connect it or skip.
    /// Sets no BindingContext; its view model is ConnectControllerToXlrPageViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectControllerToXlrPage : PopupPage
    {
        public ConnectControllerToXlrPage()
        {
            InitializeComponent();
        }
    }
}
